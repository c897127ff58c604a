/*
 * Computes a bend deduction and a radius correction for a double-wall bend, which is a primary
 * sheet-metal bend with secondary bends attached, and writes them onto those bends. The
 * constructor stores the opening angle once, as PI minus the bend angle. Both public methods pass
 * that angle to GetDeductionRadiusCorrection, which looks up a correction for twice the material
 * thickness and negates the deduction. The public methods then write radii or allowances onto the
 * primary bend and the first secondary bend, giving the primary half of the deduction. When the
 * feature's bend is not a double-wall bend, nothing is written and a default correction object is
 * returned.
 */
using System.Linq;
using System;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.Common.ServiceFacadeUtility.BendLibrary.BasicData;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.BendAllowanceCalculator
{
    internal class TcBendAllowanceDINCalculatorForDoubleWallBend : TiBendAllowanceDINCalculator
    {
        /// <summary>
        /// The feature whose SheetMetalBend receives every radius and allowance written in this
        /// class.
        /// </summary>
        private readonly TcCADBendFeature mBendFeature;
        /// <summary>
        /// Opening angle in radians, fixed at construction. For example, a bend angle of 2π/3
        /// (120°) gives π/3 (60°). Later changes to the bend angle do not update this value.
        /// </summary>
        private double mOpeningAngle;

        /// <summary>
        /// Null when the feature's bend is not a TcSheetMetalDoubleWallBend. In that case both
        /// public methods skip every write and return the unchanged lookup result.
        /// </summary>
        private TcSheetMetalDoubleWallBend mDoubleWallBend;

        public TcBendAllowanceDINCalculatorForDoubleWallBend(TcCADBendFeature bendFeature)
        {
            mBendFeature = bendFeature;
            mOpeningAngle = Math.PI - bendFeature.SheetMetalBend.GetBendAngle();

            mDoubleWallBend = mBendFeature.SheetMetalBend as TcSheetMetalDoubleWallBend;
        }

        public TcBendDeductionRadiusCorrection GetBendDeductionRadiusCorrection(double materialThickness,
          TsCADBendFeatureToolTypeInfo cadBendFeatureToolType, TiBendTechnologyProvider provider,
          TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo, TeBendTechnologyType technologyType)
        {
            var bendDeductionRadiusCorrection = GetDeductionRadiusCorrection(materialThickness, cadBendFeatureToolType, provider, rawMaterialInfo, materialInfo, mOpeningAngle, technologyType);

            if (mDoubleWallBend != null)
            {
                // Only the first secondary bend is updated; any further secondary bends are left
                // as they are.
                var secondarySheetMetalBend = mDoubleWallBend.SecondarySheetMetalBends.FirstOrDefault();

                // A radius correction of zero, within length tolerance, leaves all radii
                // unchanged.
                if (TcAccuracy.CompareLengths(bendDeductionRadiusCorrection.BendRadiusCorrection, 0.0) != 0)
                {
                    // The secondary radius is written twice. It is first set to half the
                    // correction, then the primary is set to the correction, then the secondary is
                    // set to the correction plus the thickness. For a correction of 2 and a
                    // thickness of 1, that gives secondary 1, primary 2, secondary 3. Only the
                    // last call's result decides the null return.
                    secondarySheetMetalBend.SetBendRadius(bendDeductionRadiusCorrection.BendRadiusCorrection *0.5, materialThickness, true);
                    mBendFeature.SheetMetalBend.SetBendRadius(bendDeductionRadiusCorrection.BendRadiusCorrection, materialThickness, true);
                    if (!secondarySheetMetalBend.SetBendRadius(bendDeductionRadiusCorrection.BendRadiusCorrection + materialThickness, materialThickness, true))
                    {
                        // Returning null tells the caller the radius was rejected, so callers must
                        // handle null. Radii already written by the earlier calls stay in place.
                        return null;
                    }
                }

                // Allowances are written only for a non-zero deduction. The primary gets half and
                // the secondary the full value, both computed with the primary's inner radius and
                // angle as they are after any radius change above.
                if (TcAccuracy.CompareLengths(bendDeductionRadiusCorrection.BendDeductionCorrection, 0.0) != 0)
                {
                    mBendFeature.SheetMetalBend.SetBendAllowance(
                        bendDeductionRadiusCorrection.BendDeductionCorrection * 0.5, materialThickness,
                        mBendFeature.SheetMetalBend.GetBendInnerRadius(), mBendFeature.SheetMetalBend.GetBendAngle());

                    secondarySheetMetalBend.SetBendAllowance(bendDeductionRadiusCorrection.BendDeductionCorrection,
                        materialThickness, mBendFeature.SheetMetalBend.GetBendInnerRadius(), mBendFeature.SheetMetalBend.GetBendAngle());
                }
            }

            return bendDeductionRadiusCorrection;
        }

        public TcBendDeductionRadiusCorrection GetBendDeductionUsingGeomCompensation(double materialThickness,
           TsCADBendFeatureToolTypeInfo cadBendFeatureToolType, TiBendTechnologyProvider provider,
           TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo, TeBendTechnologyType technologyType)
        {
            // Unlike GetBendDeductionRadiusCorrection, this method writes no radius, only
            // allowances.
            var bendDeductionRadiusCorrection = GetDeductionRadiusCorrection(materialThickness, cadBendFeatureToolType, provider, rawMaterialInfo, materialInfo, mOpeningAngle, technologyType);

            if (mDoubleWallBend != null)
            {
                var secondarySheetMetalBend = (mDoubleWallBend.SecondarySheetMetalBends.FirstOrDefault());

                // Below an opening of 90°, only the primary bend receives an allowance and the
                // secondary bend is not touched.
                if (TcAccuracy.CompareAngles(mOpeningAngle, (Math.PI / 2.0)) < 0)
                {
                    // Adds 2t(cot(α/2) − 1) to the deduction. For t = 1 and α = 60°, cot 30° ≈
                    // 1.732, so the term is 1.464. A deduction of −2 becomes −0.536, and the
                    // primary then gets −0.268.
                    double correctedBendDeduction = bendDeductionRadiusCorrection.BendDeductionCorrection +
                        2.0 * materialThickness * (1.0 / Math.Tan(0.5 * mOpeningAngle) - 1.0);
                    mBendFeature.SheetMetalBend.SetBendAllowance(
                      correctedBendDeduction * 0.5, materialThickness,
                      mBendFeature.SheetMetalBend.GetBendInnerRadius(), mBendFeature.SheetMetalBend.GetBendAngle());
                }
                else
                {
                    // At 90° or more, the split is the same as in
                    // GetBendDeductionRadiusCorrection: half the deduction to the primary, the
                    // full value to the secondary.
                    mBendFeature.SheetMetalBend.SetBendAllowance(
                     bendDeductionRadiusCorrection.BendDeductionCorrection * 0.5, materialThickness,
                     mBendFeature.SheetMetalBend.GetBendInnerRadius(), mBendFeature.SheetMetalBend.GetBendAngle());

                    secondarySheetMetalBend.SetBendAllowance(
                      bendDeductionRadiusCorrection.BendDeductionCorrection, materialThickness,
                      mBendFeature.SheetMetalBend.GetBendInnerRadius(), mBendFeature.SheetMetalBend.GetBendAngle());
                }
            }

            return bendDeductionRadiusCorrection;
        }

        /// <summary>
        /// Checks the bend's type directly rather than using the stored field. For a bend of any
        /// other type it returns a freshly constructed correction without calling the helper.
        /// </summary>
        private TcBendDeductionRadiusCorrection GetDeductionRadiusCorrection(double materialThickness, TsCADBendFeatureToolTypeInfo cadBendFeatureToolType, TiBendTechnologyProvider provider, TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo, double openingAngle, TeBendTechnologyType technologyType)
        {
            var bendDeductionRadiusCorrection = new TcBendDeductionRadiusCorrection();
            if ((mBendFeature.SheetMetalBend as TcSheetMetalDoubleWallBend) != null)
            {
                // The factor lookup gets twice the material thickness, so the double wall is sized
                // as a single sheet of that combined thickness.
                var bendFactorParams =
                        TcBendDeductionRadiusCorrectionHelper.GetBendFactorParams(materialThickness * 2,
                        cadBendFeatureToolType.LowerToolCategory, cadBendFeatureToolType.UpperToolCategory,
                        mBendFeature.BendingMethod, mBendFeature.SheetMetalBend.GetBendInnerRadius(), openingAngle,
                        cadBendFeatureToolType.DieWidth, cadBendFeatureToolType.UpperToolRadius, cadBendFeatureToolType.GrooveRadius,
                        cadBendFeatureToolType.GrooveGroundWidth, cadBendFeatureToolType.DieAngle, cadBendFeatureToolType.LowerToolRadius);

                // The K-factor and its user-defined flag are passed for both public methods, even
                // though neither method copies the resulting K-factor back to the feature.
                bendDeductionRadiusCorrection = TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(
                                                                   new TsBendFactorParamsProvider
                                                                   {
                                                                       BendFactorParams = bendFactorParams,
                                                                       UnfoldStrategy = cadBendFeatureToolType.UnfoldStrategy,
                                                                       IsToConsiderUnfoldStrategy = cadBendFeatureToolType.IsUserModifiedUnfoldStrategy,
                                                                       WorkStep = cadBendFeatureToolType.CadBendFeature.WorkStep,
                                                                       KFactor = cadBendFeatureToolType.KFactor,
                                                                       IsKFactorUserDefined = cadBendFeatureToolType.IsKFactorUserDefined
                                                                   }, provider, rawMaterialInfo, materialInfo, technologyType, TeBendDeductionType.Length);
                // Unfold deduction should be negative since deduction will be subtracted for validation
                bendDeductionRadiusCorrection.BendDeductionCorrection = -bendDeductionRadiusCorrection.BendDeductionCorrection;
            }

            return bendDeductionRadiusCorrection;
        }
    }
}
