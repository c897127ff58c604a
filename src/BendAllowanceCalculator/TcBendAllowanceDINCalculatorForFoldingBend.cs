/*
 * Computes the bend deduction for a folding bend and writes it onto the feature's sheet-metal bend
 * as an allowance at a bend angle of PI. Both methods build bend factor parameters from the
 * feature's current inner radius and an opening angle of 0. Each then fetches a length-type
 * deduction from the helper, negates it and stores it. GetBendDeductionUsingGeomCompensation also
 * passes the tool's K-factor settings to the helper and copies the resulting K-factor back onto
 * the feature.
 */
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.Common.ServiceFacadeUtility.BendLibrary.BasicData;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider;

namespace Valdano.DradaRio.BoostDesign.BendAllowanceCalculator
{
    internal class TcBendAllowanceDINCalculatorForFoldingBend : TiBendAllowanceDINCalculator
    {
        /// <summary>
        /// The feature read for its inner radius and bending method, and written for its allowance
        /// and, in the geometry-compensation path, its K-factor.
        /// </summary>
        private readonly TcCADBendFeature mBendFeature;
        public TcBendAllowanceDINCalculatorForFoldingBend(TcCADBendFeature bendFeature)
        {
            mBendFeature = bendFeature;
        }

        public TcBendDeductionRadiusCorrection GetBendDeductionRadiusCorrection(double materialThickness, TsCADBendFeatureToolTypeInfo cadBendFeatureToolType, TiBendTechnologyProvider bendTechnologyProvider, TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo, TeBendTechnologyType technologyType)
        {
            // Read once and reused for both the factor lookup and the allowance, so the two
            // calculations see the same radius.
            double bendInnerRadius = mBendFeature.SheetMetalBend.GetBendInnerRadius();
            // A fold closes the sheet: the opening angle is fixed at 0 (the bend angle at PI), so
            // the actual bend angle of the feature is ignored.
            var bendFactorParams =
                    TcBendDeductionRadiusCorrectionHelper.GetBendFactorParams(materialThickness,
                    cadBendFeatureToolType.LowerToolCategory, cadBendFeatureToolType.UpperToolCategory,
                    mBendFeature.BendingMethod, bendInnerRadius, 0.0,
                    cadBendFeatureToolType.DieWidth, cadBendFeatureToolType.UpperToolRadius, cadBendFeatureToolType.GrooveRadius,
                    cadBendFeatureToolType.GrooveGroundWidth, cadBendFeatureToolType.DieAngle, cadBendFeatureToolType.LowerToolRadius);

            // The K-factor fields are not set on the provider here, so they keep their default
            // values.
            var bendDeductionRadiusCorrection = TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(
                                                                    new TsBendFactorParamsProvider
                                                                    {
                                                                        BendFactorParams = bendFactorParams,
                                                                        UnfoldStrategy = cadBendFeatureToolType.UnfoldStrategy,
                                                                        IsToConsiderUnfoldStrategy = cadBendFeatureToolType.IsUserModifiedUnfoldStrategy,
                                                                        WorkStep = cadBendFeatureToolType.CadBendFeature.WorkStep
                                                                    }, bendTechnologyProvider, rawMaterialInfo, materialInfo, technologyType, TeBendDeductionType.Length);

            // The returned object itself is negated, so the caller receives the same value that is
            // written as the allowance. A helper deduction of 1.6 becomes −1.6.
            bendDeductionRadiusCorrection.BendDeductionCorrection = -bendDeductionRadiusCorrection.BendDeductionCorrection;
            // Written unconditionally, even when the deduction is zero. Any radius correction from
            // the helper is not applied to the bend here.
            mBendFeature.SheetMetalBend.SetBendAllowance(bendDeductionRadiusCorrection.BendDeductionCorrection, materialThickness, bendInnerRadius, System.Math.PI);
            return bendDeductionRadiusCorrection;
        }

        public TcBendDeductionRadiusCorrection GetBendDeductionUsingGeomCompensation(double materialThickness, TsCADBendFeatureToolTypeInfo cadBendFeatureToolType, TiBendTechnologyProvider bendTechnologyProvider, TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo, TeBendTechnologyType technologyType)
        {
            double bendInnerRadius = mBendFeature.SheetMetalBend.GetBendInnerRadius();
            var bendFactorParams =
                    TcBendDeductionRadiusCorrectionHelper.GetBendFactorParams(materialThickness,
                    cadBendFeatureToolType.LowerToolCategory, cadBendFeatureToolType.UpperToolCategory,
                    mBendFeature.BendingMethod, bendInnerRadius, 0.0,
                    cadBendFeatureToolType.DieWidth, cadBendFeatureToolType.UpperToolRadius, cadBendFeatureToolType.GrooveRadius,
                    cadBendFeatureToolType.GrooveGroundWidth, cadBendFeatureToolType.DieAngle, cadBendFeatureToolType.LowerToolRadius);

            // The same lookup as in GetBendDeductionRadiusCorrection, plus the tool's K-factor and
            // whether the user defined it.
            var bendDeductionRadiusCorrection = TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(
                                                                    new TsBendFactorParamsProvider
                                                                    {
                                                                        BendFactorParams = bendFactorParams,
                                                                        UnfoldStrategy = cadBendFeatureToolType.UnfoldStrategy,
                                                                        IsToConsiderUnfoldStrategy = cadBendFeatureToolType.IsUserModifiedUnfoldStrategy,
                                                                        WorkStep = cadBendFeatureToolType.CadBendFeature.WorkStep,
                                                                        KFactor = cadBendFeatureToolType.KFactor,
                                                                        IsKFactorUserDefined = cadBendFeatureToolType.IsKFactorUserDefined
                                                                    }, bendTechnologyProvider, rawMaterialInfo, materialInfo, technologyType, TeBendDeductionType.Length);
            bendDeductionRadiusCorrection.BendDeductionCorrection = -bendDeductionRadiusCorrection.BendDeductionCorrection;

            // As in GetBendDeductionRadiusCorrection, the allowance uses the unchanged inner
            // radius and a bend angle of PI, whatever the bend's actual angle is.
            mBendFeature.SheetMetalBend.SetBendAllowance(bendDeductionRadiusCorrection.BendDeductionCorrection, materialThickness, bendInnerRadius, System.Math.PI);
            // The feature's K-factor is overwritten with the helper's result, which
            // GetBendDeductionRadiusCorrection never does.
            mBendFeature.KFactor = bendDeductionRadiusCorrection.KFactor;
            return bendDeductionRadiusCorrection;
        }
    }
}
