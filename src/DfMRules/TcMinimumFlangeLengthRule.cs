using System.Collections.Generic;

using System.Globalization;
using System.Linq;
using Valdano.DradaRio.BoostDesign.Reactors;

using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using System;
using System.Collections;
using Valdano.DradaRio.Common.ServiceFacadeUtility.BendTechnologyLibraryClient;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.ToolFilter;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.DfMRules
{
    /// <summary>
    /// This class implements the shortest flange length DfM rule. This rule
    /// should only be executed when a valid bend tool information and a 
    /// valid part is imported. This value will be calculated between the flange
    /// and bend line and will be compared to a reference lower die width value
    /// which is already preset in the database.
    /// </summary>
    public class TcMinimumFlangeLengthRule : TcDfMTaskModel
    {
        #region Constructor
        /// <summary>
        /// constructor to create minimumflangelength rule
        /// </summary>
        /// <param name="dfmReactorData">reactor data</param>
        public TcMinimumFlangeLengthRule(TsDfMReactorData dfmReactorData) : base(dfmReactorData)
        {
        }
        #endregion

        #region Public Overrides
        /// <summary>
        /// Implements the executable part of the rule. This method will check the condition for the rule be analyzing the task
        /// and check of the cad part is valid. Once the Cad part is validated using the perpendicular distance between the flange
        /// and the bend line is calculated and compared to the lower die width preset in the database.
        /// </summary>
        /// <param name="task">The execute_dfm_task as the base parameter</param>
        public override void Execute(TiTask task)
        {
            try
            {
                // Execute rule
                InitializeDfMNode();
                // The parameter is only type-checked here; the rule works on CadPart rather than
                // the parameter's feature list.
                if (task.AdditionalParam is TcDFMRulesParam && CadPart != null && CadPart.IsValid)
                {
                    TcCADPartGeometry cadPartGeometry = CadPart.CadPartGeometry;
                    if (cadPartGeometry != null)
                    {
                        // Maps each corner bend to its flange lengths; bends missing from this map
                        // are not checked.
                        IDictionary<TcSheetMetalBend, IEnumerable<double>> mapOfCornerBendToFlangeLengths =
                            cadPartGeometry.GetMapOfCornerBendAndFlangeLengths();

                        //BT-428 - For handling external bend
                        foreach (IEnumerable<TcCADBendFeature> bends in GroupByCoupledBends(CadPart.Bends))
                        {
                            TcCADBendFeature[] coupledBends = bends.ToArray();

                            TcCADBendFeature cadBendFeature = null;
                            // Picks the first bend of the coupled group that appears in the map;
                            // its values stand for the whole group.
                            foreach (TcSheetMetalBend bend in mapOfCornerBendToFlangeLengths.Keys)
                            {
                                foreach (var cb in coupledBends.Where(feature => feature.SheetMetalBend.Equals(bend)))
                                {
                                    cadBendFeature = cb;
                                    break;
                                }
                                if (cadBendFeature != null)
                                    break;
                            }

                                if (cadBendFeature != null)
                                {
                                    // Jogs use the pre-bend angle; other bend types use the
                                    // geometric bend angle.
                                    double bendAngle = cadBendFeature.BendingType == TeBendingType.Jog ?
                                        cadBendFeature.PreBendAngle.Value :
                                        cadBendFeature.SheetMetalBend.GetBendAngle();

                                    // Turns the bend angle into the included angle between
                                    // flanges, so a 90° bend (π/2) gives π/2, and a flat 0 gives
                                    // π.
                                    double angle = Math.PI - bendAngle;
                                    double minimumReqFlangeLength = GetMinimumRequiredFlangeLength(angle, cadBendFeature.LowerToolCategory, cadBendFeature.GetBendInnerRadius(), CadPart.GetThickness().Value, cadBendFeature.BendingType);

                                    // The shortest flange on the bend decides the outcome.
                                    double flangeLength = mapOfCornerBendToFlangeLengths[cadBendFeature.SheetMetalBend].Min();

                                    // Only flanges strictly shorter than the requirement, within
                                    // tolerance, are flagged.
                                    if (TcAccuracy.CompareLengths(flangeLength, minimumReqFlangeLength) == -1)
                                    {
                                        List<TiSerializable> affectedFeatures = coupledBends.Select(cbf => cbf.SheetMetalBend).Cast<TiSerializable>().ToList();
                                        SetValuesInUserUnits(flangeLength, minimumReqFlangeLength);

                                        TsDfMProblemData dfmProblemData = new TsDfMProblemData
                                        {
                                            ProblemId = DfMMinimumFlangeLengthProblem,//Problem id is what is being used to bind the error message in the UI
                                            AffectedFeatures = affectedFeatures,
                                            DisplayNameParams = new List<string>() { ActualValue, AllowedLimit },
                                            FailureMessage = GetFailureMessage(DFMResource.FlangeLengthRuleFailureMsg),
                                            //to add readouts so that the readout properties will be showed in analysis results
                                            Readouts = AddDisplayReadOuts(DFMResource.DFM_RULE_DISPLAYTEXT_FLANGE_LENGTH, ActualValue, TeReadOutValueConverter.EqualHigherTolerance)
                                        };
                                        HandleProblem(dfmProblemData);
                                    }
                                }
                            }
                        }
                    }
                
                // The return still runs the finally block, so the node is committed on every path.
                return;
            }
            catch (Exception exception)
            {
                // Any failure, including a missing bend tool from GetDieWidth, is reported as a
                // status message and does not reach the caller.
                TcMessageUtility.ReportStatus(exception);
            }
            finally
            {
                CommitNode();
            }
        }
        #endregion

        #region Constants
        /// <summary>
        /// This var holds to the collection of the possible task Ids (problem ids) to be used for auto correction
        /// </summary>
        public override IEnumerable<TcTaskTypeIdentification> ProblemIds
        {
            get
            {
                return new List<TcTaskTypeIdentification>() { DfMMinimumFlangeLengthProblem };
            }
        }

        /// <summary>
        /// Task id of the solution of this rule
        /// </summary>
        public override TcTaskTypeIdentification SolutionId
        {
            get
            {
                return new TcTaskTypeIdentification("DFM_Minimum_Flange_Length_Solution");
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Formats the failure message with the calculated value and the allowed limit
        /// </summary>
        /// <param name="message">The message needs to be displayed to UI</param>
        /// <returns>The formatted string of the message combinedly with caculated value and tolerance value</returns>
        internal override string GetFailureMessage(string message)
        {
            return string.Format(CultureInfo.CurrentCulture, message, ActualValue, AllowedLimit);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// To return the minimum required flange length for respective bending angle, lower tool type, die width, bend innerradius and part thickness.
        /// </summary>
        /// <param name="bendAngle">actual bend angle</param>
        /// <param name="lowerToolCategory">lower tool category for which die width is expected</param>
        /// <param name="bendInnerRadius">bend inner radius which has to be taken into account in calculating the flange length</param>
        /// <param name="partThickness">part thickness which has to be taken into account in calculating the flange length</param>
        /// <param name="bendingType">type of bending</param>
        private double GetMinimumRequiredFlangeLength(double bendAngle, string lowerToolCategory, double bendInnerRadius, double partThickness, TeBendingType bendingType)
        {
            double dieWidth = GetDieWidth(bendingType, lowerToolCategory);
            // Half the die width projected by the included angle. For a 0.016 m die at π/2: 0.016
            // / (2 · 0.7071) ≈ 0.0113 m.
            double dieWidthByAngle = dieWidth / (2 * Math.Sin(bendAngle / 2));
            // Subtracts the part of the flange taken up by the bend. With a 0.001 m radius and
            // 0.002 m thickness at π/2: 0.003 / 1 = 0.003, giving a requirement of ≈ 0.0083 m.
            double degressByToleranceConstant = (bendInnerRadius + partThickness) / Math.Tan(bendAngle / 2);

            // Near an included angle of 0 the sine and tangent go to 0, so the result grows
            // without bound.
            return dieWidthByAngle - degressByToleranceConstant;
        }

        /// <summary>
        /// To retrieve DieWidth from tool library for specified lower tool throws exception if not able to find one.
        /// </summary>
        /// <param name="bendingType"> type of bending to retrieve the tools categories of same type</param>
        /// <param name="lowerToolCategory">lower tool category for which die width is expected</param>
        /// <returns>die width in meter</returns>
        private double GetDieWidth(TeBendingType bendingType, string lowerToolCategory)
        {
            // Z-bends read DieWidth from Z-bend tools; all other types read ToolWidth from lower
            // tools. Only the first matching tool in the category is used.
            if (bendingType == TeBendingType.ZBend)
            {
                List<TiLightWeightBendToolZBend> toolZBends = BendTechnologyProvider.GetLowerToolsByToolCategoryName(lowerToolCategory).OfType<TiLightWeightBendToolZBend>().ToList();
                if (toolZBends.Any())
                {
                    return toolZBends.First().DieWidth.ToMeter();
                }
            }
            else 
            {
                List<TiLightWeightBendToolLower> toolLowers = BendTechnologyProvider.GetLowerToolsByToolCategoryName(lowerToolCategory).OfType<TiLightWeightBendToolLower>().ToList();
                if (toolLowers.Any())
                {
                    return toolLowers.First().ToolWidth.ToMeter();
                }
            }
            // Reached when the category has no tool of the needed kind; the caller catches and
            // reports it.
            throw new Exception(Resource.NoBendToolslFound);
        }

        private static TcTaskTypeIdentification DfMMinimumFlangeLengthProblem
        {
            get
            {
                return new TcTaskTypeIdentification("DFM_Minimum_Flange_Length_Problem");
            }
        }

        #endregion
    }
}
