using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign.SolutionValidators
{
    /// <summary>
    /// Contains methods to validate tool filtering tasks.
    /// </summary>
    public class TcDisableToolFilteringSolutionValidator : TiSolutionValidator
    {
        /// <summary>
        ///Returns the filtered list of solutions as per given validation rules.
        /// </summary>
        /// <remarks>
        /// Current problem , all solutions as per existing logic.
        /// </remarks>
        /// <param name="problem">The problem.</param>
        /// <param name="allSolutions">All solutions.</param>
        /// <returns>
        /// <para>If flag "Bend.ToolingPlan.EnableToolFiltering" present in application settings, tasks inside <paramref name="allSolutions" /> will be returned as is,
        /// otherwise the tasks inside <paramref name="allSolutions" /> will be returned after filtering "DisableToolFiltering" tasks.
        /// </para>
        /// <para>If flag "Bend.ToolingPlan.EnableToolFiltering" absent, tasks inside <paramref name="allSolutions" /> will be returned after filtering "DisableToolFiltering" tasks.
        /// </para>
        /// </returns>
        public IEnumerable<TiTask> ValidateSolutions(TiProblem problem, IEnumerable<TiTask> allSolutions)
        {
            IEnumerable<TiTask> filtered;
            bool enableToolFiltering;
            // A missing setting counts as false, so the DisableToolFiltering task only shows while
            // filtering is enabled.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue("Bend.ToolingPlan.EnableToolFiltering", out enableToolFiltering);

            if (!enableToolFiltering)
            {
                var notWantedTasks = new[]
                {
                  "DisableToolFiltering"
                };

                // Tasks are matched by their exact task type id string.
                filtered = allSolutions.Where(task => !notWantedTasks.Contains(task.TaskInfo.TaskTypeIdentification.TaskTypeID)).ToList();
            }
            else
            {
                filtered = allSolutions;
            }

            return filtered;
        }
    }
}
