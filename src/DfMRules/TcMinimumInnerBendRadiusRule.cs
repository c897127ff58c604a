/*
 * Flags coupled sheet-metal bend groups whose inner radius falls below the part thickness, raising
 * one DfM problem per failing group. Execute initializes the DfM node, reads bends from the task
 * parameter's feature list, groups them with GroupByCoupledBends and tests each group. Failing
 * groups pass ActualValue and AllowedLimit into the failure message, display names and readouts.
 * CommitNode runs at the end whether or not any check happened.
 */
namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Common.TtngSerializerInterface;
    using CoreComponents.Interface.TaskFramework;
    using Localization;
    using Reactors;
    using Resources;
    using SpaceClaimInfra.DFMInfrastructure;
    using SpaceClaimInfra.GeometryFramework;
    using TaskFramework;

    #endregion Using Directives

    /// <summary>
    /// Checks minimum Inner Radius of bend
    /// </summary>
    internal class TcMinimumInnerBendRadiusRule : TcDfMTaskModel
    {
        #region Private Constants

        /// <summary>
        /// Problem identifier, also reported through ProblemIds so problems raised here can be
        /// matched to this rule.
        /// </summary>
        private const string BEND_MINIMUM_INNER_RADIUS_PROBLEM = "DFM_Bend_Minimum_InnerRadius_Problem";
        private const string BEND_MINIMUM_INNER_RADIUS_TASK = "DFM_Bend_Minimum_InnerRadius_Solution";

        #endregion

        internal TcMinimumInnerBendRadiusRule(TsDfMReactorData dfmReactorData)
            : base(dfmReactorData)
        {
        }

        /// <summary>
        /// Execute Minimum Inner Bend radius rule check
        /// </summary>
        /// <param name="task">The current task</param>
        public override void Execute(TiTask task)
        {
            // Runs before any guard, so the CommitNode call at the end is always paired with it,
            // even when the parameter or part is missing.
            InitializeDfMNode();

            var predefinedData = (task.AdditionalParam as TcDFMRulesParam);

            if (predefinedData != null)
            {
                // Without a SpaceClaim part no bend is checked at all; the part also supplies the
                // fallback thickness.
                var scPart = predefinedData.FeatureList.OfType<TcSpaceClaimPart>().FirstOrDefault();

                if (scPart != null)
                {
                    var sheetMetalBends = predefinedData.FeatureList.OfType<TcSheetMetalBend>();
                    var sheetMetalBendGroups = GroupByCoupledBends(sheetMetalBends);

                    foreach (var sheetMetalBendGroup in sheetMetalBendGroups)
                    {
                        var sheetMetalBendArray = sheetMetalBendGroup.ToArray();

                        // Each group is judged by its first bend's inner radius alone.
                        var firstBend = sheetMetalBendArray.First();
                        var innerBendRadius = firstBend.GetBendInnerRadius();
                        // CadPart thickness wins when a CadPart exists; otherwise the SpaceClaim
                        // part's thickness is used.
                        var thickness = CadPart != null ? CadPart.GetThickness().Value : scPart.Thickness;

                        // Only a result of -1 raises a problem, for example radius 1.0 with
                        // thickness 2.0; any other result passes.
                        if (CompareLengths(innerBendRadius, thickness) == -1)
                        {
                            // Every bend in the group is listed, so the problem covers the whole
                            // coupled set.
                            var affectedFeatures = sheetMetalBendArray.Cast<TiSerializable>().ToList();

                            // @NOTE : The InnerBendRadius and Thickness values are fetched in mm already, no need to convert them explicetly to CAD user defined units
                            SetValuesInUserUnits(innerBendRadius, thickness);

                            var problemData = new TsDfMProblemData
                            {
                                ProblemId = BendMinimumInnerRadiusProblem,
                                AffectedFeatures = affectedFeatures,
                                FailureMessage = GetFailureMessage(DFMResource.MinimumBendInnerRadiusFailureMsg),
                                DisplayNameParams = new List<string> { ActualValue,AllowedLimit },
                                Readouts = AddDisplayReadOuts(DFMResource.DFM_RULE_DISPLAYTEXT_RADIUS, ActualValue, TeReadOutValueConverter.MillimeterToUserDefinedUnit)
                            };
                            // Called once per failing group, so several groups can report separate
                            // problems.
                            HandleProblem(problemData);
                        }
                    }
                }
            }
            CommitNode();
        }

        internal override string GetFailureMessage(string message)
        {
            // The format string receives ActualValue as placeholder 0 and AllowedLimit as
            // placeholder 1.
            return string.Format(CultureInfo.CurrentCulture, message, ActualValue, AllowedLimit);
        }

        #region TaskIds

        public override TcTaskTypeIdentification SolutionId
        {
            get
            {
                return new TcTaskTypeIdentification(BEND_MINIMUM_INNER_RADIUS_TASK);
            }
        }

        public override IEnumerable<TcTaskTypeIdentification> ProblemIds
        {
            get
            {
                return new List<TcTaskTypeIdentification> { BendMinimumInnerRadiusProblem };
            }
        }

        #endregion

        #region Private Properties

        private static TcTaskTypeIdentification BendMinimumInnerRadiusProblem
        {
            get { return new TcTaskTypeIdentification(BEND_MINIMUM_INNER_RADIUS_PROBLEM); }
        }

        #endregion
    }
}
