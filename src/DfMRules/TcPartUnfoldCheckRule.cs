/*
 * Reports a problem when the part in the task's feature list cannot be unfolded. Execute opens the
 * rule's node and takes the first TcSpaceClaimPart from the TcDFMRulesParam. If that part's
 * IsPartUnfoldable flag is false, it hands HandleProblem a problem naming the part as the only
 * affected feature, with no values or readouts attached. CommitNode closes the node on every path,
 * even when the parameter or the part is absent.
 */
namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Common.TtngSerializerInterface;
    using CoreComponents.Interface.TaskFramework;
    using Reactors;
    using Resources;
    using SpaceClaimInfra.DFMInfrastructure;
    using SpaceClaimInfra.GeometryFramework;
    using TaskFramework;

    #endregion Using Directives

    /// <summary>
    /// Checks Unfolding of parts
    /// </summary>
    internal class TcPartUnfoldCheckRule : TcDfMTaskModel
    {
        #region Private Constants

        private const string PART_UNFOLD_PROBLEM = "DFM_Part_Unfold_Problem";
        private const string PART_UNFOLD_TASK = "DFM_Part_Unfold_Solution";

        #endregion

        internal TcPartUnfoldCheckRule(TsDfMReactorData dfmReactorData) : base(dfmReactorData)
        {
        }

        /// <summary>
        /// Execute Unfolding of part check
        /// </summary>
        /// <param name="task">The current task</param>
        public override void Execute(TiTask task)
        {
            InitializeDfMNode();

            var predefinedData = (task.AdditionalParam as TcDFMRulesParam);

            if (predefinedData != null)
            {
                // Only the first TcSpaceClaimPart is checked; any further parts in the list are
                // ignored.
                var scPart = predefinedData.FeatureList.OfType<TcSpaceClaimPart>().FirstOrDefault();

                if (scPart != null)
                {
                    if (!scPart.IsPartUnfoldable)
                    {
                        // The part is not unfoldable, creat er problem to inform the user
                        var problemData = new TsDfMProblemData
                        {
                            ProblemId = PartUnfoldProblem,
                            AffectedFeatures = new List<TiSerializable> { scPart },
                            FailureMessage = GetFailureMessage(DFMResource.PartUnfoldFailureMsg)
                        };

                        HandleProblem(problemData);
                    }
                }
            }

            CommitNode();
        }

        internal override string GetFailureMessage(string message)
        {
            // With no arguments the resource text comes back as is, apart from escaped braces such
            // as {{ being reduced to a single brace.
            return string.Format(CultureInfo.CurrentCulture, message);
        }

        #region TaskIds

        public override TcTaskTypeIdentification SolutionId
        {
            get
            {
                return new TcTaskTypeIdentification(PART_UNFOLD_TASK);
            }
        }

        /// <summary>
        /// A new identification is built on every read. The rule has one problem type, so
        /// ProblemIds holds exactly one entry.
        /// </summary>
        public override IEnumerable<TcTaskTypeIdentification> ProblemIds
        {
            get
            {
                return new List<TcTaskTypeIdentification> { PartUnfoldProblem };
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Shared by ProblemIds and by the problem raised in Execute, so both carry the same
        /// problem id.
        /// </summary>
        private static TcTaskTypeIdentification PartUnfoldProblem
        {
            get { return new TcTaskTypeIdentification(PART_UNFOLD_PROBLEM); }
        }

        #endregion
    }
}
