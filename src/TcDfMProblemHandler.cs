using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    ///     Tc problem util for DfM based reactor
    /// </summary>
    public static class TcDfMProblemHandler
    {
        /// <summary>
        /// Dfm problem based on succcess and customer rule.
        /// Calls other constructor of TcProblem for better understanding of usage of different constructors
        /// </summary>
        /// <param name="problemData"></param>
        /// <param name="isRuleFailed"></param>
        /// <returns></returns>
        internal static TcProblem DfMProblem(
            TsDfMProblemData problemData,
            bool isRuleFailed)
        {
            // A failed rule yields a problem carrying the affected features, readouts and
            // separation for display; a passed rule yields a problem with only its id.
            var problem = isRuleFailed
                ? new TcProblem(
                    problemData.ProblemId,
                    problemData.DisplayNameParams,
                    new TcDFMRulesParam(null, problemData.AffectedFeatures)
                    {
                        Readouts = problemData.Readouts,
                        ClosetSeparation = problemData.ClosetSeparation,
                        DisplayNameParams = problemData.DisplayNameParams
                    }
                )
                : new TcProblem(problemData.ProblemId);

            return problem;
        }

        /// <summary>
        /// DFM Template rule problem constructor
        /// </summary>
        /// <param name="taskParam"></param>
        /// <param name="problemViewCustomizer"></param>
        /// <returns></returns>
        internal static TcProblem DfMTemplateRuleproblem(
            TcTemplateDfMRulesParam taskParam,
            TcProblemViewCustomizer problemViewCustomizer)
        {
            // The problem type string picks the task type; only ErrorWithSolution uses the variant
            // that offers a solution.
            string problemIdentificationType = "DFM_Technology_Template_Problem";

            if (taskParam.DFMErrorType == TeDFMErrorType.ErrorWithSolution)
            {
                problemIdentificationType = "DFM_Technology_Template_Problem_With_Solution";
            }

            return new TcProblem(new TcTaskTypeIdentification(problemIdentificationType),
                problemViewCustomizer, taskParam);
        }
    }
}
