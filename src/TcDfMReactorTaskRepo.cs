/*
 * Builds the DfM task models for one reactor run: twelve entries, each built from the same reactor
 * data, starting with the clear-all task and followed by the rule tasks.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Valdano.DradaRio.BoostDesign.DfMRules;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    ///     Task repo for Implicit Dfm reactor
    /// </summary>
    public static class TcDfMReactorTaskRepo
    {
        #region Methods

        /// <summary>
        ///     Dfm Task Collections
        /// </summary>
        /// <param name="dfmReactorData"></param>
        /// <returns></returns>
        internal static IEnumerable<TcDfMTaskModel> DfMTasks(TsDfMReactorData dfmReactorData)
        {
            // Enumeration order follows this list, so the clear-all task always comes before every
            // rule.
            var tasksModel = new List<TcDfMTaskModel>
            {
                new TcClearAllDfMProblemTask(dfmReactorData),
                new TcInnerBendRadiusRule(dfmReactorData),
                new TcMinimumInnerBendRadiusRule(dfmReactorData),
                new TcPartThicknessRule(dfmReactorData),
                new TcMaximumBendLengthRule(dfmReactorData),
                new TcClosestSeparationRule(dfmReactorData),
                new TcPartUnfoldCheckRule(dfmReactorData),
                new TcTemplateRule(dfmReactorData),
                new TcDifferentFormDirectionRule(dfmReactorData),
                new TcMinimumFlangeLengthRule(dfmReactorData),
                new TcCheckToolTypeAssignmentRule(dfmReactorData),
                new TcCheckPartNameRule(dfmReactorData)
            };

            // Each call returns a new list, so callers never share instances across runs.
            return tasksModel;
        }

        #endregion
    }
}
