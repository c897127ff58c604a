/*
 * Checks whether the upper and lower tool types stored on each group of coupled bends are still
 * among the tool types the bend technology database returns for that bend's geometry and material.
 * Execute groups the part's bends by coupling and derives flange and bend-zone lengths from the
 * first bend of each group through GetFlangeLengths. It then queries GetToolTypesFromDB once for
 * each tool side that has a stored name. A stored name missing from the returned list raises one
 * problem covering every bend in the group. The DfM node is initialised first and committed last,
 * and problems are recorded between those two calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.DesignInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    /// <summary>
    /// DFM rule checks if the assigned tool type is still available, if not then reports the problem
    /// </summary>
    public class TcCheckToolTypeAssignmentRule : TcDfMTaskModel
    {
        #region Constants

        /// <summary>
        /// Constant defining problem id.
        /// </summary>
        private const string CHECK_TOOLTYPE_ASSIGNMENT_PROBLEM = "DFM_Check_ToolType_Assignment_Problem";

        /// <summary>
        /// Constant defining solution id.
        /// </summary>
        private const string CHECK_TOOLTYPE_ASSIGNMENT_SOLUTION = "DFM_Check_ToolType_Assignment_Solution";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dfmReactorData">dfm reactor data.</param>
        internal TcCheckToolTypeAssignmentRule(TsDfMReactorData dfmReactorData)
            : base(dfmReactorData)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Problem Id.
        /// </summary>
        public override IEnumerable<TcTaskTypeIdentification> ProblemIds
        {
            get
            {
                return new List<TcTaskTypeIdentification>
                {
                    new TcTaskTypeIdentification(CHECK_TOOLTYPE_ASSIGNMENT_PROBLEM)
                };
            }
        }

        /// <summary>
        /// Solutions Id.
        /// </summary>
        public override TcTaskTypeIdentification SolutionId
        {
            get { return new TcTaskTypeIdentification(CHECK_TOOLTYPE_ASSIGNMENT_SOLUTION); }
        }
        
      /// <summary>
        /// Execute the task.
        /// </summary>
        /// <param name="task">Task</param>
        public override void Execute(TiTask task)
        {
            // The node is opened before anything else because CommitNode at the end runs on every
            // path, including when the guard below fails.
            InitializeDfMNode();

            if (task.AdditionalParam is TcDFMRulesParam && CadPart != null && CadPart.IsValid)
            {
                var material = CadPart.Material;
                // Coupled bends share one tool assignment, so the first bend of each group stands
                // for the whole group for attributes, geometry and lengths.
                var bendsGroupedByCoupling = GroupByCoupledBends(CadPart.Bends);

                foreach (var group in bendsGroupedByCoupling)
                {
                    var groupedBendsArray = group.ToArray();
                    var firstBend = groupedBendsArray.First();

                    var groupOfFlangeLengthsAndAnyInnerContoursPresents =
                        GetFlangeLengths(CadPart, firstBend);
                    // The shortest flange is the one that limits tooling, so the minimum is taken;
                    // a group with no flange lengths falls back to 0.0 rather than throwing on Min
                    // of an empty sequence.
                    var flangeLength =
                        groupOfFlangeLengthsAndAnyInnerContoursPresents.Item1.Any()
                            ? groupOfFlangeLengthsAndAnyInnerContoursPresents.Item1.Min()
                            : 0.0;
                    // Adds every flange length to (bend radius + thickness) × included angle; e.g.
                    // flanges 10 and 20, radius 1, thickness 2, angle value 1.5 give 30 + 3 × 1.5
                    // = 34.5.
                    var totalBendZoneLength = groupOfFlangeLengthsAndAnyInnerContoursPresents.Item1.Sum() + ((firstBend.BendRadius.Value + CadPart.GetThickness().Value) * firstBend.SheetMetalBend.GetBendIncludedAngle());
                    // All bends of the group are listed as affected, so a problem found on the
                    // first bend is shown on every coupled bend.
                    var affectedFeatures = groupedBendsArray.Select(cbf => cbf.SheetMetalBend).ToList().Cast<TiSerializable>().ToList();
                    string upperToolType;
                    firstBend.SheetMetalBend.TryGetTextAttribute("UPPER_TOOL_TYPE", out upperToolType);
                    // An absent or empty attribute means nothing is assigned, and no database
                    // query is made; the lazy name sequence is only enumerated by Contains.
                    if (!string.IsNullOrEmpty(upperToolType) && !(GetToolTypesFromDB(TeToolType.Upper, material, firstBend, groupOfFlangeLengthsAndAnyInnerContoursPresents, flangeLength, totalBendZoneLength).Contains(upperToolType)))
                    {
                        var problemData = new TsDfMProblemData
                        {
                            AffectedFeatures = affectedFeatures,
                            ProblemId = new TcTaskTypeIdentification(CHECK_TOOLTYPE_ASSIGNMENT_PROBLEM),
                            DisplayNameParams = new List<string> { upperToolType },
                            FailureMessage = GetFailureMessage("Tool type assignment is invalid!")
                        };
                        // Upper and lower sides are checked independently, so one group can raise
                        // two problems, each naming its own tool type.
                        HandleProblem(problemData, true);
                    }
                    string lowerToolType;
                    firstBend.SheetMetalBend.TryGetTextAttribute("LOWER_TOOL_TYPE", out lowerToolType);
                    // This is the same check as for the upper tool, against the lower-tool list,
                    // and it reuses the flange and bend-zone values computed once for the group.
                    if (!string.IsNullOrEmpty(lowerToolType) && !(GetToolTypesFromDB(TeToolType.Lower, material, firstBend, groupOfFlangeLengthsAndAnyInnerContoursPresents, flangeLength, totalBendZoneLength).Contains(lowerToolType)))
                    {
                        var problemData = new TsDfMProblemData
                        {
                            AffectedFeatures = affectedFeatures,
                            ProblemId = new TcTaskTypeIdentification(CHECK_TOOLTYPE_ASSIGNMENT_PROBLEM),
                            DisplayNameParams = new List<string> { lowerToolType },
                            FailureMessage = GetFailureMessage("Tool type assignment is invalid!")
                        };
                        HandleProblem(problemData, true);
                    }
                }
            }
            // The node is committed even when the parameter type or part check failed and no bend
            // was examined.
            CommitNode();
        }

        #endregion

        #region Internal Methods
       /// <summary>
        /// Gets the message
        /// </summary>
        /// <param name="message">The message to use</param>
        /// <returns>The failure message</returns>
        internal override string GetFailureMessage(string message)
        {
            // The text is returned unchanged because this rule has no measured values to insert.
            return message;
        }

        #endregion

        /// <summary>
        /// Forwards the bend method, bending type, inner radius, joggle height, included angle,
        /// material name and tensile strength, part thickness, bend length and the derived lengths
        /// to the provider. Only the Name of each returned tool type is kept.
        /// </summary>
        private IEnumerable<string> GetToolTypesFromDB(TeToolType toolType, TcMaterial material, TcCADBendFeature cadBendFeature,
            Tuple<IEnumerable<double>, bool> tuple, double flangeLength, double totalBendZoneLength)
        {
            return BendTechnologyProvider.GetToolTypes(toolType, cadBendFeature.BendMethod.ToString(), cadBendFeature.BendingType.ToString(), cadBendFeature.SheetMetalBend.GetBendInnerRadius(),
                cadBendFeature.SheetMetalBend.GetJoggleHeight(), cadBendFeature.SheetMetalBend.GetBendIncludedAngle(),
                material.Name, CadPart.GetThickness().Value, material.TensileStrengthMax, cadBendFeature.Length.Value,
                flangeLength, tuple.Item2, true, totalBendZoneLength).Select(t => t.Name);
        }

        /// <summary>
        /// Returns the ordinary flange lengths extended with the inner-contour lengths, together
        /// with a flag telling whether any inner-contour length is non-zero.
        /// </summary>
        private Tuple<IEnumerable<double>, bool> GetFlangeLengths(TcCADPart cadPart, TcCADBendFeature cadBendFeature)
        {
            var flangeLengths = TcFlangeLengthCalculator.CalculateFlangeLengthsForBendFeature(cadPart, cadBendFeature).ToList();
            var anyInnerContourFeaturesPresent = false;
            var flangeLengthsForInnerContours =
                TcFlangeLengthCalculator.CalculateFlangeLengthsForBendFeatureWithInnerContours(cadPart, cadBendFeature)
                    .ToList();
            // The flag tests the absolute value, so a length below -1e-06 sets it even though the
            // filter on the next line drops that value.
            if (flangeLengthsForInnerContours.Any(t => Math.Abs(t) > 1e-06))
            {
                anyInnerContourFeaturesPresent = true;
            }
            // Except is a set operation, so inner-contour values at or below 1e-06 are removed and
            // repeated values collapse to one; e.g. [0, 5, 5, 3] appends 5 and 3.
            flangeLengths.AddRange(flangeLengthsForInnerContours.Except(flangeLengthsForInnerContours.Where(t => t <= 1e-06)));
            return new Tuple<IEnumerable<double>, bool>(flangeLengths, anyInnerContourFeaturesPresent);
        }
    }
}
