/*
 * Runs every DfM rule flagged to run during validation against the geometry of the active
 * document. Execute collects the geometry entities of the document's modeler part and the
 * document's task factory, and continues only when both are available. ExecuteDfMRules clears
 * previously reported DfM problems using TaskToken, then runs each flagged rule either directly
 * from its template file or by queuing the rule's task with the shared parameter and the same
 * token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.BoostDesign.Reactors;

using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.Common.TtngSerializerInterface;

namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    /// <summary>
    ///  This class executes the DfM rules that are marked to run during geometry validation.
    /// </summary>
    internal class TcExecuteDfMThroughValidateGeometryTask : TcDfMTaskModel
    {
        #region public methods and properties

        internal TcExecuteDfMThroughValidateGeometryTask(TsDfMReactorData dfmReactorData) : base(dfmReactorData)
        {
        }

        /// <summary>
        /// Passed unchanged both to the problem clearing and to every queued rule task, so it must
        /// be set before Execute runs.
        /// </summary>
        public TiTaskToken TaskToken { get; set; }
        #endregion

        #region Constants

        public override IEnumerable<TcTaskTypeIdentification> ProblemIds
        {
            get
            {
                // Empty because this task reports no problems of its own; problems come only from
                // the rule tasks it starts.
                return new List<TcTaskTypeIdentification>();
            }
        }

        public override TcTaskTypeIdentification SolutionId
        {
            get
            {
                return new TcTaskTypeIdentification("Execute_DfM_Through_CAD_Validation");
            }
        }
        #endregion

        public override void Execute(TiTask task)
        {
            TcDFMRulesParam dfmRulesParam = null;
            TiTaskFactory taskFactory = null;

            TiDocument document = ActiveDocument;

            if (document != null)
            {
                List<TiSerializable> geometryEntities = TcDfMHelper.GetGeometryEntities(TcDfMHelper.GetModelerPart(document)).ToList();
                // With no geometry entities, dfmRulesParam stays null and no rule runs, even
                // though the task factory is still fetched.
                if (geometryEntities.Any())
                {
                    dfmRulesParam = new TcDFMRulesParam(geometryEntities, new List<TiSerializable>());
                }

                taskFactory = TcDfMHelper.GetTaskFactory(document.Uri);
            }
            if (dfmRulesParam != null && taskFactory != null)
            {
                ExecuteDfMRules(dfmRulesParam, taskFactory);
            }
        }

        internal override string GetFailureMessage(string message)
        {
            // This task builds no failure message, so formatting one is not supported.
            throw new NotSupportedException();
        }

        /// <summary>
        ///  This method allows the task provider to execute each rule
        /// </summary>
        private void ExecuteDfMRules(TcDFMRulesParam dfmRulesParam, TiTaskFactory taskFactory)
        {
            List<TiDfMRule> dfmRuleDefinitions = TcDfMRuleRepository.Instance.AllRules.Where(rule => rule.RunDuringValidation == true).ToList();
            if (dfmRuleDefinitions.Any())
            {
                // Old problems are cleared only when at least one rule is flagged; otherwise
                // earlier reports are left in place.
                TcDfMHelper.ClearReportedDfMProblems(taskFactory, TaskToken);
                foreach (TiDfMRule rule in dfmRuleDefinitions)
                {
                    // Template rules run immediately from their file; any other rule is queued
                    // through its TaskId. A rule matching neither branch, such as a hard-coded
                    // rule with a null TaskId, is silently skipped.
                    if (!rule.IsHardCodedRule && !string.IsNullOrEmpty(rule.FileName))
                    {
                        TcDfMHelper.ExecuteTemplateRule(rule.FileName);
                    }
                    else if (rule.TaskId != null && taskFactory != null && dfmRulesParam != null)
                    {
                        taskFactory.CreateAndQueueTask(rule.TaskId, dfmRulesParam, TaskToken);
                    }
                }
            }
        }
    }
}
