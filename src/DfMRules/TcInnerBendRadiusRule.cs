/*
 * Reports bends whose inner radius differs from their manufacturing radius. Execute requires a
 * TcDFMRulesParam and a valid CadPart, then groups the part's bends into coupled sets. It measures
 * only the first bend of each set and skips sets whose first bend is a plain Z bend without a hem.
 * On a mismatch, the whole set is reported as one problem. CommitNode runs after the loop whether
 * or not any check was made.
 */
using System.Collections.Generic;

using System.Globalization;
using System.Linq;
using Valdano.DradaRio.BoostDesign.Reactors;

using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.TaskFramework;

using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    /// <summary>
    ///  This class implements the minimum bend inner radius DfM rule
    /// </summary>
    internal class TcInnerBendRadiusRule : TcDfMTaskModel
    {
        #region public methods and properties

        internal TcInnerBendRadiusRule(TsDfMReactorData dfmReactorData) : base(dfmReactorData)
        {
        }
        #endregion

        #region Constants

        private const string BEND_INNER_RADIUS_PROBLEM = "DFM_Bend_InnerRadius_Problem";
        private const string BEND_INNER_RADIUS_TASK = "DFM_Bend_InnerRadius_Solution";

        /// <summary>
        /// A new identification is built on each access from the problem id string.
        /// </summary>
        private static TcTaskTypeIdentification BendInnerRadiusProblem => new TcTaskTypeIdentification(BEND_INNER_RADIUS_PROBLEM);

        public override TcTaskTypeIdentification SolutionId => new TcTaskTypeIdentification(BEND_INNER_RADIUS_TASK);

        public override IEnumerable<TcTaskTypeIdentification> ProblemIds => new List<TcTaskTypeIdentification> { BendInnerRadiusProblem };
        #endregion

        public override void Execute(TiTask task)
        {
            InitializeDfMNode();
            // The parameter's contents are not used; its presence only gates the check.
            TcDFMRulesParam additionalParam = task.AdditionalParam as TcDFMRulesParam;
            
            if (additionalParam!=null && CadPart != null && CadPart.IsValid)
            {
                //BT-428 - For handling external bend
                foreach (IEnumerable<TcCADBendFeature> bends in GroupByCoupledBends(CadPart.Bends))
                {
                    TcCADBendFeature[] coupledBends = bends.ToArray();
                    // The first bend stands for the whole coupled set, and the reported problem
                    // covers every bend in the set.
                    TcCADBendFeature bend = coupledBends.First();
                // A bend is skipped only when it is a Z bend and its hem style is None. A Z bend
                // with a hem, or any bend that is not a Z bend, is checked.
                if (bend.SheetMetalBend.GetSpaceClaimBendingType()!= Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface.TeSpaceClaimBendType.Z_BEND 
                    || bend.SheetMetalBend.GetHemStyle()!= Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface.TeHemStyle.None)
                {
                    double manufacturingRadius = bend.ManufacturingRadius.Value;
                    double innerRadius = bend.SheetMetalBend.GetBendInnerRadius();

                    //BT-429 - Resolve the side i.e. if innerRadius < manufacturingRadius or vice versa
                    if (CompareLengths(innerRadius, manufacturingRadius) != 0)
                    {
                        // errors exist.
                        List<TiSerializable> affectedFeatures = coupledBends.Select(cbf => cbf.SheetMetalBend).Cast<TiSerializable>().ToList();
                        // Must come before the problem data is built, because the message, the
                        // display parameters and the readouts all read ActualValue and
                        // AllowedLimit.
                        SetValuesInUserUnits(innerRadius, manufacturingRadius);

                        TsDfMProblemData dfmProblemData = new TsDfMProblemData
                        {
                            ProblemId = BendInnerRadiusProblem,
                            AffectedFeatures = affectedFeatures,
                            FailureMessage = GetFailureMessage(DFMResource.BendInnerRadiusFailureMsg),
                            DisplayNameParams = new List<string>() { ActualValue, AllowedLimit },
                            Readouts = AddDisplayReadOuts(DFMResource.DFM_RULE_DISPLAYTEXT_RADIUS, ActualValue, TeReadOutValueConverter.EqualHigherTolerance)
                        };

                        HandleProblem(dfmProblemData);
                    }
                }
              } }
            // Reached also when the parameter or the part is missing or invalid, so the node is
            // committed even when nothing was checked.
            CommitNode();
        }

        internal override string GetFailureMessage(string message)
        {
            // The resource message receives ActualValue as placeholder {0} and AllowedLimit as
            // placeholder {1}.
            return string.Format(CultureInfo.CurrentCulture, message, ActualValue, AllowedLimit);
        }
    }
}
