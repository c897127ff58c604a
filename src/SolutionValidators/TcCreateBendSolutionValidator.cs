using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign.SolutionValidators
{
    /// <summary>
    /// Contains methods to validate solutions for create bends.
    /// </summary>
    public class TcCreateBendSolutionValidator : TiSolutionValidator
    {
        #region Methods

        /// <summary>
        ///Returns the filtered list of solution as per given validation rules.
        /// </summary>
        /// <remarks>Current problem , all solutions as per existing logic.</remarks>
        /// <param name="problem">The problem.</param>
        /// <param name="allSolutions">All solutions.</param>
        /// <returns>
        /// <para>If flag "HighlightFailedBendInformation" present in application settings, tasks inside <paramref name="allSolutions" /> will be returned as is, otherwise the tasks inside <paramref name="allSolutions" />
        /// will be returned after filtering "Create_Bend_From_Edges_For_Failed_Bends_Task" tasks.
        /// </para>
        /// <para>If flag "HighlightFailedBendInformation" absent (i.e. user did not make changes to the modeling options marked by "!"), tasks inside <paramref name="allSolutions" /> will be returned
        /// after filtering "Create_Bend_From_Edges_For_Failed_Bends_Task" tasks.
        /// </para>
        /// </returns>
        public IEnumerable<TiTask> ValidateSolutions(TiProblem problem, IEnumerable<TiTask> allSolutions)
        {
            IEnumerable<TiTask> filtered;
            bool highlightFailedBendInfo;
            // A missing setting leaves the flag false, so failed-bend tasks are hidden by default.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue("HighlightFailedBendInformation", out highlightFailedBendInfo);

            if (!highlightFailedBendInfo)
            {
                var notWantedTasks = new[]
                {
                    "Create_Bend_From_Edges_For_Failed_Bends_Task"
                };

                // ToList evaluates the filter once, so later enumeration of the result does not
                // reread the settings.
                filtered = allSolutions.Where(task => !notWantedTasks.Contains(task.TaskInfo.TaskTypeIdentification.TaskTypeID)).ToList();
            }
            else
            {
                // When highlighting is on, the same sequence is returned without copying.
                filtered = allSolutions;
            }

            return filtered;
        }

        #endregion Methods
    }
}
