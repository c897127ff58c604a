/*
 * Turns a template rule, supplied on the task as a TcTemplateDfMRulesParam, into a problem whose
 * name, description and priority come from the template rather than from resources. Execute builds
 * a TcProblemViewCustomizer from the parameter and passes both to HandleTemplateRuleproblem,
 * between InitializeDfMNode and CommitNode. A task carrying any other parameter type produces no
 * problem but still commits the node.
 */
namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    using Reactors;
    using SpaceClaimInfra.DFMInfrastructure;
    using SpaceClaimInfra.GeometryFramework;
    using System.Collections.Generic;
    using TaskFramework;
    using CoreComponents.Interface.TaskFramework;

    internal class TcTemplateRule : TcDfMTaskModel
    {
        #region Private Constants

        private const string TEMPLATE_PROBLEM = "DFM_Technology_Template_Problem";
        private const string TEMPLATE_PROBLEM_WITH_SOLUTIONS = "DFM_Technology_Template_Problem_With_Solution";
        private const string TEMPLATE_SOLUTION_NAME = "DFM_Technology_Template_Solution";

        #endregion

        internal TcTemplateRule(TsDfMReactorData dfmReactorData) : base(dfmReactorData)
        {
        }

        /// <summary>
        /// Execute Template rule check
        /// </summary>
        /// <param name="task">The current task</param>
        public override void Execute(TiTask task)
        {
            InitializeDfMNode();

            var predefinedData = (task.AdditionalParam as TcTemplateDfMRulesParam);

            if (predefinedData != null)
            {
                // The template's own priority is passed on, with IsTaskPriorityUserSet set to true
                // alongside it.
                var customizer = new TcProblemViewCustomizer
                {
                    DisplayDescriptionParams = new List<string> { predefinedData.TaskDescription },
                    DisplayNameParams = new List<string> { predefinedData.ProblemName },
                    IsTaskPriorityUserSet = true,
                    TaskPriority = predefinedData.TaskPriority
                };
                
                HandleTemplateRuleproblem(predefinedData, customizer);
            }

            CommitNode();
        }

        internal override string GetFailureMessage(string message)
        {
            // Template messages carry no values, so the text is returned unformatted and any
            // braces in it stay as written.
            return message;
        }

        #region TaksIds

        public override TcTaskTypeIdentification SolutionId
        {
            get
            {
                return new TcTaskTypeIdentification(TEMPLATE_SOLUTION_NAME);
            }
        }

        public override IEnumerable<TcTaskTypeIdentification> ProblemIds
        {
            get
            {
                // Two problem types are declared, one plain and one with solutions. Which of them
                // a raised problem uses is not decided in this class.
                return new List<TcTaskTypeIdentification> { TemplateProblem, TemplateProblemWithSolution };
            }
        }

        #endregion

        #region TaskType Identifications

        private static TcTaskTypeIdentification TemplateProblem
        {
            get { return new TcTaskTypeIdentification(TEMPLATE_PROBLEM); }
        }

        private static TcTaskTypeIdentification TemplateProblemWithSolution
        {
            get { return new TcTaskTypeIdentification(TEMPLATE_PROBLEM_WITH_SOLUTIONS); }
        }

        #endregion
    }
}
