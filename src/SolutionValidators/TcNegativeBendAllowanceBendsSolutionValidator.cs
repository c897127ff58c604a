using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.SolutionValidators
{
    /// <summary>
    /// Contains methods to validate solutions for negative bend allowance bends.
    /// </summary>
    public class TcNegativeBendAllowanceBendsSolutionValidator : TiSolutionValidator
    {
        /// <summary>
        /// Returns a filtered list of solutions as per given validation rules.
        /// </summary>
        /// <remarks>Current problem, all solutions as per existing logic.</remarks>
        /// <param name="problem">The problem.</param>
        /// <param name="allSolutions">All solutions.</param>
        /// <returns>
        /// <para>If the folded part has no bend with negative bend allowance, tasks inside <paramref name="allSolutions"/> will be returned after filtering "Negative_Allowance_Part_Unfold_Task" tasks,
        /// otherwise tasks inside <paramref name="allSolutions"/> will be returned as is.
        /// </para>
        /// <para>In the case of <see cref="InvalidCastException"/>, tasks inside <paramref name="allSolutions"/> will be returned as is.
        /// </para>
        /// </returns>
        public IEnumerable<TiTask> ValidateSolutions(TiProblem problem, IEnumerable<TiTask> allSolutions)
        {
            IEnumerable<TiTask> filtered = null;
            // Only the first associated CAD part is checked.
            var cadPart = problem.AdditionalParams.AssociatedObjects.FirstOrDefault(obj => obj is TcCADPart) as TcCADPart;

            // Without a folded part there is nothing to inspect, so every solution is kept.
            if (cadPart?.CadPartGeometry?.FoldedPart != null)
            {
                try
                {
                    // A bend counts as negative only when its allowance override is strictly below
                    // zero; zero does not count.
                    bool isFoldedFromNegativeBend = cadPart.CadPartGeometry.FoldedPart.GetSheetMetalBends()
                        .Any(bend => bend.BendAllowanceOverride < 0);

                    if (!isFoldedFromNegativeBend)
                    {
                        var notWantedTasks = new[]
                        {
                            "Negative_Allowance_Part_Unfold_Task"
                        };

                        filtered = allSolutions.Where(task => !notWantedTasks.Contains(task.TaskInfo.TaskTypeIdentification.TaskTypeID)).ToList();
                    }
                    else
                    {
                        filtered = allSolutions;
                    }
                }
                catch (InvalidCastException ex)
                {
                    filtered = allSolutions;
                    TcLogger.LogMessage(ex);
                }
            }
            else
            {
                filtered = allSolutions;
            }

            return filtered;
        }
    }
}
