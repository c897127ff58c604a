/*
 * Computes the bend deduction and radius correction for a single bend and applies them to the
 * feature's sheet-metal bend. Both methods take the opening angle as PI minus the current bend
 * angle and build bend factor parameters with the current inner radius. Each then asks the helper
 * for a length-type deduction. GetBendDeductionRadiusCorrection writes a corrected radius and an
 * allowance, may switch the bending type, and returns the helper's deduction with its original
 * sign. GetBendDeductionUsingGeomCompensation writes no radius, negates the returned deduction,
 * picks the allowance by opening angle and copies the K-factor back to the feature.
 */
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.Common.ServiceFacadeUtility.BendLibrary.BasicData;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider;

namespace Valdano.DradaRio.BoostDesign.BendAllowanceCalculator
{
    // Alwayn consider the BendAllowance value to be negative
    internal class TcBendAllowanceDINCalculatorForSingleBend : TiBendAllowanceDINCalculator
    {
        /// <summary>
        /// The feature read for its radius, angle and bending method, and written for its radius,
        /// allowance, bending type and K-factor.
        /// </summary>
        private readonly TcCADBendFeature mBendFeature;

        internal TcBendAllowanceDINCalculatorForSingleBend(TcCADBendFeature bendFeature)
        {
            mBendFeature = bendFeature;
        }

        public TcBendDeductionRadiusCorrection GetBendDeductionRadiusCorrection(double materialThickness,
                                                                        TsCADBendFeatureToolTypeInfo cadBendFeatureToolType,
                                                                        TiBendTechnologyProvider provider,
                                                                        TiRawMaterialInfo rawMaterialInfo,
                                                                        TiMaterialInfo materialInfo, TeBendTechnologyType technologyType)
        {
            double bendInnerRadius = mBendFeature.SheetMetalBend.GetBendInnerRadius();
            double bendAngle = mBendFeature.SheetMetalBend.GetBendAngle();
            // A bend of 90° gives an opening of 90°, and a bend of 150° gives an opening of 30°.
            double openingAngle = System.Math.PI - bendAngle;
            var bendFactorParams =
                    TcBendDeductionRadiusCorrectionHelper.GetBendFactorParams(materialThickness,
                        cadBendFeatureToolType.LowerToolCategory, cadBendFeatureToolType.UpperToolCategory,
                        mBendFeature.BendingMethod, bendInnerRadius, openingAngle,
                        cadBendFeatureToolType.DieWidth, cadBendFeatureToolType.UpperToolRadius, cadBendFeatureToolType.GrooveRadius,
                        cadBendFeatureToolType.GrooveGroundWidth, cadBendFeatureToolType.DieAngle, cadBendFeatureToolType.LowerToolRadius);

            // The K-factor fields are not set on the provider here, so the result is not copied
            // back to the feature's K-factor.
            var bendDeductionRadiusCorrection = TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(new TsBendFactorParamsProvider
                                                                    {
                                                                        BendFactorParams = bendFactorParams,
                                                                        UnfoldStrategy = cadBendFeatureToolType.UnfoldStrategy,
                                                                        IsToConsiderUnfoldStrategy = cadBendFeatureToolType.IsUserModifiedUnfoldStrategy,
                                                                        WorkStep = cadBendFeatureToolType.CadBendFeature.WorkStep
                                                                    }, provider, rawMaterialInfo,
                                                                        materialInfo,
                                                                        technologyType, TeBendDeductionType.Length);

            // A zero radius correction skips both the radius write and the bending-type change.
            if (TcAccuracy.CompareLengths(bendDeductionRadiusCorrection.BendRadiusCorrection, 0.0) != 0)
            {
                if (!mBendFeature.SheetMetalBend.SetBendRadius(bendDeductionRadiusCorrection.BendRadiusCorrection, materialThickness, true))
                {
                    // When the bend rejects the radius, null is returned and no allowance is
                    // written, so callers must handle null.
                    return null;
                }

                // The threshold is checked against the correction itself, and only after the bend
                // has accepted it.
                if (bendDeductionRadiusCorrection.BendRadiusCorrection < 1e-2 &&
                        mBendFeature.BendingType == TeBendingType.AirBendingMinusAngle)
                {
                    // Changing bending type to left hand as SC is not allowing to create a bend radius lesser 
                    // than 1e-2
                    mBendFeature.BendingType = TeBendingType.LeftHand;
                }
            }

            // The allowance is computed with the corrected radius when one is given, else with the
            // original inner radius, and it is written only when non-zero.
            if (TcAccuracy.CompareLengths(bendDeductionRadiusCorrection.BendDeductionCorrection, 0.0) != 0)
            {
                double allowanceRadius = TcAccuracy.CompareLengths(bendDeductionRadiusCorrection.BendRadiusCorrection, 0.0) != 0
                                             ? bendDeductionRadiusCorrection.BendRadiusCorrection
                                             : bendInnerRadius;
                // The negation happens only in this call, so the returned object keeps the
                // helper's sign while the bend receives its negative. A helper value of 1.6 is
                // returned as 1.6 and written as −1.6.
                mBendFeature.SheetMetalBend.SetBendAllowance(-bendDeductionRadiusCorrection.BendDeductionCorrection, materialThickness, allowanceRadius, bendAngle);
            }

            return bendDeductionRadiusCorrection;
        }

        public TcBendDeductionRadiusCorrection GetBendDeductionUsingGeomCompensation(double materialThickness,
                                                                                   TsCADBendFeatureToolTypeInfo cadBendFeatureToolType,
                                                                                   TiBendTechnologyProvider provider,
                                                                                   TiRawMaterialInfo rawMaterialInfo,
                                                                                   TiMaterialInfo materialInfo, TeBendTechnologyType technologyType)
        {
            double bendInnerRadius = mBendFeature.SheetMetalBend.GetBendInnerRadius();
            double bendAngle = mBendFeature.SheetMetalBend.GetBendAngle();
            double openingAngle = System.Math.PI - bendAngle;
            var bendFactorParams =
                    TcBendDeductionRadiusCorrectionHelper.GetBendFactorParams(materialThickness,
                        cadBendFeatureToolType.LowerToolCategory, cadBendFeatureToolType.UpperToolCategory,
                        mBendFeature.BendingMethod, bendInnerRadius, openingAngle,
                        cadBendFeatureToolType.DieWidth, cadBendFeatureToolType.UpperToolRadius, cadBendFeatureToolType.GrooveRadius,
                        cadBendFeatureToolType.GrooveGroundWidth, cadBendFeatureToolType.DieAngle, cadBendFeatureToolType.LowerToolRadius);

            var bendDeductionRadiusCorrection = TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(new TsBendFactorParamsProvider
                                                                    {
                                                                        BendFactorParams = bendFactorParams,
                                                                        UnfoldStrategy = cadBendFeatureToolType.UnfoldStrategy,
                                                                        IsToConsiderUnfoldStrategy = cadBendFeatureToolType.IsUserModifiedUnfoldStrategy,
                                                                        WorkStep = cadBendFeatureToolType.CadBendFeature.WorkStep,
                                                                        KFactor = cadBendFeatureToolType.KFactor,
                                                                        IsKFactorUserDefined = cadBendFeatureToolType.IsKFactorUserDefined
                                                                    }, provider, rawMaterialInfo,
                                                                        materialInfo,
                                                                        technologyType, TeBendDeductionType.Length);

            // Here the returned object itself is negated, unlike in
            // GetBendDeductionRadiusCorrection, so both public methods return opposite signs for
            // the same lookup.
            bendDeductionRadiusCorrection.BendDeductionCorrection = -bendDeductionRadiusCorrection.BendDeductionCorrection;
            double minBaseAngle = TcAccuracy.ConvertDegreeToRadians(165); //this is equvalent to air bend opening angle of 15 deg
            // There are three cases. An opening of 90° or more, within tolerance, uses the
            // deduction as it is; for example, a bend of 80° gives an opening of 100°. A bend
            // above 165°, such as 170° with an opening of 10°, only sets the flag and writes no
            // allowance. Every other opening below 90° gets the corrected deduction.
            if (TcAccuracy.CompareAngles(openingAngle, System.Math.PI / 2.0) >= 0)
            {
                mBendFeature.SheetMetalBend.SetBendAllowance(bendDeductionRadiusCorrection.BendDeductionCorrection, materialThickness, bendInnerRadius, bendAngle);
            }
            // Any base angle more than 165 degree should be considered as default bend profile and the default bend deduction value will be added 
            else if (TcAccuracy.CompareAngles(bendAngle, minBaseAngle) == 1)
            {
                //This is a flag indicating that sheet metal bend should assign the default bend deduction since bend radius is present.
                bendDeductionRadiusCorrection.IsDefualtBendDeductionAssigned = true;
            }
            else
            {
                // Bend Deduction need to be corrected as the geometry compensation value is calculate by putting in bend radius as zero.
                //So in case of obtuse angle we need add the extra value to the oringinal Bend Deduction
                double correctedBendDeduction = bendDeductionRadiusCorrection.BendDeductionCorrection + ((bendDeductionRadiusCorrection.BendRadiusCorrection - bendInnerRadius)) * 2 * (1.0 / System.Math.Tan(0.5 * openingAngle) - 1);
                // Adds (Rcorr − Ri)·2·(cot(α/2) − 1). For an opening of 60°, Rcorr = 2 and Ri = 1,
                // the term is 1·2·0.732 ≈ 1.464. When Rcorr equals Ri, nothing is added. The
                // allowance still uses the unchanged inner radius.
                mBendFeature.SheetMetalBend.SetBendAllowance(correctedBendDeduction, materialThickness, bendInnerRadius, bendAngle);
            }
            // Copied in all three cases, including the flag-only case that writes no allowance.
            mBendFeature.KFactor = bendDeductionRadiusCorrection.KFactor;
            return bendDeductionRadiusCorrection;
        }
    }
}
