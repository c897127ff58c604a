/*
 * Reports coupled bend sets that are longer than the widest bending machine recorded in the cell
 * database. Execute returns early when the database holds no cell information. Otherwise it reads
 * the machine width once and takes the TcSheetMetalBend features from the task parameter. For each
 * coupled set it measures a length and reports the set when that length exceeds the width. A
 * single bend uses the longest straight edge of its inner bend face. A coupled set uses a curve
 * found among the parallel straight edges of all of its inner faces.
 */
using System.Collections.Generic;
using System.Linq;

using System.Globalization;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CellLibrary;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using SpaceClaim.Api.V16.Modeler;
using SpaceClaimAPI = SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.BoostDesign.Tools;

using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Interface;

namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    /// <summary>
    ///  This class implements the maximum bend length DfM rule
    /// </summary>
    internal class TcMaximumBendLengthRule : TcDfMTaskModel
    {
        #region public methods and properties

        internal TcMaximumBendLengthRule(TsDfMReactorData dfmReactorData) : base(dfmReactorData)
        {
        }
        #endregion

        #region Constants

        private const string MAX_BEND_LENGTH_PROBLEM = "DFM_Max_BendLength_Problem";
        private const string MAX_BEND_LENGTH_TASK = "DFM_Max_BendLength_Solution";

        private static TcTaskTypeIdentification MaxBendLengthProblem => new TcTaskTypeIdentification(MAX_BEND_LENGTH_PROBLEM);
        
        public override TcTaskTypeIdentification SolutionId => new TcTaskTypeIdentification(MAX_BEND_LENGTH_TASK);

        public override IEnumerable<TcTaskTypeIdentification> ProblemIds => new List<TcTaskTypeIdentification> { MaxBendLengthProblem };

        #endregion
        public override void Execute(TiTask task)
        {
           // Do nothing if there is no data in database
            TiCellUtilityFacade machine = TcUnityHelper.ResolveInterface<TiCellUtilityFacade>();
            // Returning here skips both InitializeDfMNode and CommitNode, so no node is created
            // when there are no cells.
            if (!machine.AllCellInfos().Any())
            {
                return;
            }
            // Execute rule
            InitializeDfMNode();
            TcDFMRulesParam additionalParam = task.AdditionalParam as TcDFMRulesParam;
            if (additionalParam != null)
            {
                // Read once for all bend sets. The value is 0 when the facade or its width is
                // null, and then any positive bend length is reported.
                double maxMachineWidth = GetMaximumBendMachineWidthFromDb(machine);
                // Only TcSheetMetalBend entries of the parameter's feature list are checked; any
                // other feature type is ignored.
                List<TcSheetMetalBend> featureList = additionalParam.FeatureList.OfType<TcSheetMetalBend>().ToList();

                //BT-428 - For handling external bend
                foreach (IEnumerable<TcSheetMetalBend> bends in GroupByCoupledBends(featureList))
                {
                    TcSheetMetalBend[] coupledBends = bends.ToArray();

                    double maxLength = 0;
                    // A set of more than one bend is measured across all of its inner faces
                    // instead of by any single face.
                    if (coupledBends.Length > 1)
                    {
                        //BT-428
                        //Find Middle surface contour to get max length
                        List<ITrimmedCurve> edges = new List<ITrimmedCurve>();
                        foreach (var bend in coupledBends)
                        {
                            // Gathers only the straight edges of each inner bend face, as their
                            // design curve shapes, for the parallel-curve search.
                            edges.AddRange(
                                       bend.InnerBendFace.GetEdges()
                                            .Where(e => e.GetCurveType() == TeCurveType.Line)
                                            .Select(ed => ed.SCEdge.SCDesignEdge.Shape));
                        }
                        // With no straight edges, maxLength stays 0.
                        if (edges.Any())
                        {
                            // Uses the length of the first curve in the first group of parallel
                            // curves, in whatever order FindParallelCurves returns them.
                            maxLength = TcReplaceThinSlitContourHelper.FindParallelCurves(edges).
                                First().ParallelCurves.First().Length;
                        }
                    }
                    else //lengths for internal bend
                    {
                        // For a single bend, the result is the longest straight edge of the inner
                        // face; Distinct does not change the maximum. A face with no straight edge
                        // makes Max throw InvalidOperationException.
                        maxLength = coupledBends.First().InnerBendFace.GetEdges().Where(spaceClaimEdge =>
                                       spaceClaimEdge.GetCurveType() == TeCurveType.Line)
                                       .Select(spaceClaimEdge => spaceClaimEdge.GetLength()).Distinct().Max();
                    }
                
                    // Only a strictly greater length is reported, so a length equal to the width
                    // passes. For example, 3.2 m against a 3.0 m bed is reported, while 3.0 m
                    // against 3.0 m is not.
                    if (TcAccuracy.CompareLengths(maxLength, maxMachineWidth) == 1)
                    {
                        // errors exist.
                        List<TiSerializable> affectedFeatures = coupledBends.Cast<TiSerializable>().ToList();
                        // Must precede the problem data, because the message, the display
                        // parameters and the readouts read ActualValue and AllowedLimit.
                        SetValuesInUserUnits(maxLength, maxMachineWidth);

                        TsDfMProblemData dfmProblemData = new TsDfMProblemData
                        {
                            ProblemId = MaxBendLengthProblem,
                            AffectedFeatures = affectedFeatures,
                            FailureMessage = GetFailureMessage(DFMResource.MaximumBendLengthFailureMsg),
                            DisplayNameParams = new List<string>() { ActualValue, AllowedLimit },
                            Readouts = AddDisplayReadOuts(DFMResource.DFM_RULE_DISPLAYTEXT_BENDLENGTH, ActualValue, TeReadOutValueConverter.EqualHigherTolerance)
                        };

                        HandleProblem(dfmProblemData);
                    }
                }
            }
            // Reached only on the path that called InitializeDfMNode.
            CommitNode();
        }

        internal override string GetFailureMessage(string message)
        {
            return string.Format(CultureInfo.CurrentCulture, message, ActualValue, AllowedLimit);
        }
        
        /// <returns>Maximum machine width (machine bed width) in m</returns>
        private static double GetMaximumBendMachineWidthFromDb(TiCellUtilityFacade cellFacade)
        {
            // Stays 0 when no width is available, which makes the limit zero.
            double resultDouble = 0;

            if (cellFacade != null && cellFacade.MaxBendMachineWidth != null)
            {
                // ToMeter converts the stored width to metres, the unit this method returns.
                resultDouble = cellFacade.MaxBendMachineWidth.ToMeter();
            }
            return resultDouble;
        }

    }
}
