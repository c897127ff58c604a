/*
 * Computes the bend deduction and radius correction for a bumping bend, a bend split into
 * BendSteps steps, and writes the results back onto the bend feature given at construction. Both
 * public methods do the same work. They read the inner radius, angle and step count from the
 * feature's sheet-metal bend and build bend-factor parameters from the tool info. They look these
 * up through TcBendDeductionRadiusCorrectionHelper and then store the bend allowance on the bend.
 * With more than one step they do two lookups, one at the step angle and one between steps;
 * otherwise they do one lookup at the whole bend. The second method also passes a K factor and
 * stores the result.
 */
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.ServiceFacadeUtility.BendLibrary.BasicData;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider;
using System;
using Valdano.DradaRio.BoostDesign.Utilities;

namespace Valdano.DradaRio.BoostDesign.BendAllowanceCalculator
{
  /// <summary>
  /// Bend Allowance DIN calculator for bumping bend.
  /// </summary>
  internal class TcBendAllowanceDINCalculatorForBumpingBend : TiBendAllowanceDINCalculator
  {
    /// <summary>
    /// Its sheet-metal bend supplies the radius, angle and step count and receives the computed
    /// allowance. Both methods write to it, so each call overwrites what the previous call stored.
    /// </summary>
    private readonly TcCADBendFeature mBendFeature;

    /// <summary>
    /// Stores the feature without checking it; a null feature only fails when a method dereferences
    /// it.
    /// </summary>
    public TcBendAllowanceDINCalculatorForBumpingBend(TcCADBendFeature bendFeature)
    {
      mBendFeature = bendFeature;
    }

    /// <summary>
    /// Returns the deduction and radius correction for this bend. It also stores the bend allowance
    /// on the sheet-metal bend, and in the multi-step case it records manufacturing radius and
    /// deduction info for bumping.
    /// </summary>
    public TcBendDeductionRadiusCorrection GetBendDeductionRadiusCorrection(double materialThickness, TsCADBendFeatureToolTypeInfo cadBendFeatureToolType,
      TiBendTechnologyProvider bendTechnologyProvider, TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo,
      TeBendTechnologyType technologyType)
    {
      TcBendDeductionRadiusCorrection resultBendDeductionRadiusCorrection;
      // For conical bends the average conical radius is used as the inner radius; other bend types
      // use the bend's own inner radius.
      var innerRadius = mBendFeature.SheetMetalBend.GetBendingType() == TeBendingType.CONICAL ? 
                                                                        mBendFeature.SheetMetalBend.AverageConicalRadius : 
                                                                         mBendFeature.SheetMetalBend.GetBendInnerRadius();
      var bendAngle = mBendFeature.SheetMetalBend.GetBendAngle();
      // The supplement of the bend angle, used only in the single-step branch as the opening angle
      // for the lookup; a 60° bend gives 120°.
      var outerBendAngle = Math.PI - bendAngle;
      var bendSteps = mBendFeature.SheetMetalBend.BendSteps;
      // Only a step count above one takes the bumping path. This also keeps the divisions by
      // bendSteps - 1 below away from zero, so a count of 1 or 0 falls through to the single-bend
      // calculation.
      if (bendSteps > 1)
      {
        // Each of the bendSteps - 1 increments bends by bendAngle / (bendSteps - 1), and this is
        // one increment's opening angle. For a 90° bend in 4 steps the increment is 30°, so
        // bigBendAngle is 150°.
        var bigBendAngle = Math.PI - (bendAngle / (bendSteps - 1));

        // These parameters describe one increment. The same object is reused for the second lookup
        // after its OpeningAngle is changed.
        TcBendFactorParams bendFactorParamsForSingleBend = TcBendDeductionRadiusCorrectionHelper.GetBendFactorParams(
          materialThickness,
          cadBendFeatureToolType.LowerToolCategory, cadBendFeatureToolType.UpperToolCategory,
          mBendFeature.BendingMethod, innerRadius, bigBendAngle,
          cadBendFeatureToolType.DieWidth, cadBendFeatureToolType.UpperToolRadius, cadBendFeatureToolType.GrooveRadius,
          cadBendFeatureToolType.GrooveGroundWidth, cadBendFeatureToolType.DieAngle, 
          cadBendFeatureToolType.LowerToolRadius);

        TcBendDeductionRadiusCorrection bigAngleBendDeductionRadius = TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(
          new TsBendFactorParamsProvider()
          {
            BendFactorParams = bendFactorParamsForSingleBend,
            UnfoldStrategy = cadBendFeatureToolType.UnfoldStrategy,
            IsToConsiderUnfoldStrategy = cadBendFeatureToolType.IsUserModifiedUnfoldStrategy,
            WorkStep = cadBendFeatureToolType.CadBendFeature.WorkStep
          }, bendTechnologyProvider, rawMaterialInfo, materialInfo, technologyType);
        // Unfold deduction should be negative since deduction will be subtracted for validation 
        bigAngleBendDeductionRadius.BendDeductionCorrection = -bigAngleBendDeductionRadius.BendDeductionCorrection;
        
        // Halfway between the increment's opening angle and a flat 180°; with bigBendAngle at 150°
        // this gives 165°.
        var angleBetweenBends = (bigBendAngle + Math.PI) / 2;
        // This must come after the big-angle lookup, because both lookups share this parameter
        // object and the first one has to see the original angle.
        bendFactorParamsForSingleBend.OpeningAngle = angleBetweenBends;

        TcBendDeductionRadiusCorrection lessAngleBendDeductionRadius =
          TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(
            new TsBendFactorParamsProvider()
            {
              BendFactorParams = bendFactorParamsForSingleBend,
              UnfoldStrategy = cadBendFeatureToolType.UnfoldStrategy,
              IsToConsiderUnfoldStrategy = cadBendFeatureToolType.IsUserModifiedUnfoldStrategy,
              WorkStep = cadBendFeatureToolType.CadBendFeature.WorkStep
            }, bendTechnologyProvider, rawMaterialInfo, materialInfo, technologyType);
        
        // Unfold deduction should be negative since deduction will be subtracted for validation 
        lessAngleBendDeductionRadius.BendDeductionCorrection = -lessAngleBendDeductionRadius.BendDeductionCorrection;
        
        // The chord 2·R·sin(θ/2) of an arc with radius R = inner radius plus thickness over one
        // increment angle θ. For radius 2, thickness 1 and a 30° increment this is 6·sin 15° ≈
        // 1.55.
        var distance = 2 * (innerRadius + materialThickness) * Math.Sin(bendAngle / ((bendSteps - 1) * 2));
        
        // Stores both deductions, already negated, together with the chord length on the bend,
        // with the big-angle value first.
        mBendFeature.SheetMetalBend.SetBendAllowance(bigAngleBendDeductionRadius.BendDeductionCorrection,
          lessAngleBendDeductionRadius.BendDeductionCorrection,
          distance);
        
        // This call takes the less-angle values before the big-angle ones, the reverse of the
        // SetBendAllowance order above.
        TcSheetMetalUtils.SetMfgRadiusDeductionInfoForBumping(mBendFeature,
          lessAngleBendDeductionRadius.BendDeductionCorrection, bigAngleBendDeductionRadius.BendDeductionCorrection,
          lessAngleBendDeductionRadius.BendRadiusCorrection, bigAngleBendDeductionRadius.BendRadiusCorrection);
        // The object returned here is the less-angle lookup, with its deduction already negated.
        resultBendDeductionRadiusCorrection = lessAngleBendDeductionRadius;
      }
      else
      {
        // Single-step case: one lookup that uses the supplement of the whole bend angle as the
        // opening angle.
        TcBendFactorParams bendFactorParams = TcBendDeductionRadiusCorrectionHelper.GetBendFactorParams(
          materialThickness,
          cadBendFeatureToolType.LowerToolCategory, cadBendFeatureToolType.UpperToolCategory,
          mBendFeature.BendingMethod, innerRadius, outerBendAngle,
          cadBendFeatureToolType.DieWidth, cadBendFeatureToolType.UpperToolRadius, cadBendFeatureToolType.GrooveRadius,
          cadBendFeatureToolType.GrooveGroundWidth, cadBendFeatureToolType.DieAngle, 
          cadBendFeatureToolType.LowerToolRadius);

        resultBendDeductionRadiusCorrection = TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(
          new TsBendFactorParamsProvider()
          {
            BendFactorParams = bendFactorParams,
            UnfoldStrategy = cadBendFeatureToolType.UnfoldStrategy,
            IsToConsiderUnfoldStrategy = cadBendFeatureToolType.IsUserModifiedUnfoldStrategy,
            WorkStep = cadBendFeatureToolType.CadBendFeature.WorkStep
          },
          bendTechnologyProvider, rawMaterialInfo, materialInfo, technologyType);

        // If TcAccuracy treats the deduction as zero length, the bend's allowance is left
        // unchanged. Otherwise the deduction is negated only for storing, so the returned object
        // keeps the lookup's own sign.
        if (TcAccuracy.CompareLengths(resultBendDeductionRadiusCorrection.BendDeductionCorrection, 0) != 0)
        {
          mBendFeature.SheetMetalBend.SetBendAllowance(-resultBendDeductionRadiusCorrection.BendDeductionCorrection,
            materialThickness, innerRadius, bendAngle);
        }
      }

      return resultBendDeductionRadiusCorrection;
    }

    /// <summary>
    /// This follows the same steps as GetBendDeductionRadiusCorrection, except that the first
    /// lookup of each branch also passes the K factor and whether the user defined it.
    /// </summary>
    public TcBendDeductionRadiusCorrection GetBendDeductionUsingGeomCompensation(double materialThickness,
      TsCADBendFeatureToolTypeInfo cadBendFeatureToolType, TiBendTechnologyProvider bendTechnologyProvider,
      TiRawMaterialInfo rawMaterialInfo, TiMaterialInfo materialInfo, TeBendTechnologyType technologyType)
    {
      TcBendDeductionRadiusCorrection resultBendDeductionRadiusCorrection;
      // Same radius choice as in the first method: the average conical radius for conical bends,
      // the inner radius otherwise.
      var innerRadius = mBendFeature.SheetMetalBend.GetBendingType() == TeBendingType.CONICAL ? 
                                                                        mBendFeature.SheetMetalBend.AverageConicalRadius : 
                                                                         mBendFeature.SheetMetalBend.GetBendInnerRadius();
      var bendAngle = mBendFeature.SheetMetalBend.GetBendAngle();
      var outerBendAngle = Math.PI - bendAngle;
      var bendSteps = mBendFeature.SheetMetalBend.BendSteps;
      // As above, one step or fewer goes to the single lookup, so bendSteps - 1 is never zero in
      // the divisions below.
      if (bendSteps > 1)
      {
        // Opening angle of one increment; for 90° in 4 steps this is 150°.
        var bigBendAngle = Math.PI - (bendAngle / (bendSteps - 1));

        TcBendFactorParams bendFactorParamsForSingleBend = TcBendDeductionRadiusCorrectionHelper.GetBendFactorParams(
          materialThickness,
          cadBendFeatureToolType.LowerToolCategory, cadBendFeatureToolType.UpperToolCategory,
          mBendFeature.BendingMethod, innerRadius, bigBendAngle,
          cadBendFeatureToolType.DieWidth, cadBendFeatureToolType.UpperToolRadius, cadBendFeatureToolType.GrooveRadius,
          cadBendFeatureToolType.GrooveGroundWidth, cadBendFeatureToolType.DieAngle, 
          cadBendFeatureToolType.LowerToolRadius);

        // Unlike the first method, this lookup and the less-angle one also receive the K factor
        // and its user-defined flag.
        TcBendDeductionRadiusCorrection bigAngleBendDeductionRadius = TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(
          new TsBendFactorParamsProvider()
          {
            BendFactorParams = bendFactorParamsForSingleBend,
            UnfoldStrategy = cadBendFeatureToolType.UnfoldStrategy,
            IsToConsiderUnfoldStrategy = cadBendFeatureToolType.IsUserModifiedUnfoldStrategy,
            WorkStep = cadBendFeatureToolType.CadBendFeature.WorkStep,
            KFactor = cadBendFeatureToolType.KFactor,
            IsKFactorUserDefined = cadBendFeatureToolType.IsKFactorUserDefined
          }, bendTechnologyProvider, rawMaterialInfo, materialInfo, technologyType);
        // Unfold deduction should be negative since deduction will be subtracted for validation 
        bigAngleBendDeductionRadius.BendDeductionCorrection = -bigAngleBendDeductionRadius.BendDeductionCorrection;
        
        var angleBetweenBends = (bigBendAngle + Math.PI) / 2;
        // Must follow the big-angle lookup, since the parameter object is shared between both
        // lookups.
        bendFactorParamsForSingleBend.OpeningAngle = angleBetweenBends;

        TcBendDeductionRadiusCorrection lessAngleBendDeductionRadius =
          TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(
            new TsBendFactorParamsProvider()
            {
              BendFactorParams = bendFactorParamsForSingleBend,
              UnfoldStrategy = cadBendFeatureToolType.UnfoldStrategy,
              IsToConsiderUnfoldStrategy = cadBendFeatureToolType.IsUserModifiedUnfoldStrategy,
              WorkStep = cadBendFeatureToolType.CadBendFeature.WorkStep,
              KFactor = cadBendFeatureToolType.KFactor,
              IsKFactorUserDefined = cadBendFeatureToolType.IsKFactorUserDefined
            }, bendTechnologyProvider, rawMaterialInfo, materialInfo, technologyType);
        
        // Unfold deduction should be negative since deduction will be subtracted for validation 
        lessAngleBendDeductionRadius.BendDeductionCorrection = -lessAngleBendDeductionRadius.BendDeductionCorrection;
        
        // The same chord length as in the first method, over one increment angle at the inner
        // radius plus thickness.
        var distance = 2 * (innerRadius + materialThickness) * Math.Sin(bendAngle / ((bendSteps - 1) * 2));
        
        mBendFeature.SheetMetalBend.SetBendAllowance(bigAngleBendDeductionRadius.BendDeductionCorrection,
          lessAngleBendDeductionRadius.BendDeductionCorrection,
          distance);

        TcSheetMetalUtils.SetMfgRadiusDeductionInfoForBumping(mBendFeature,
          lessAngleBendDeductionRadius.BendDeductionCorrection, bigAngleBendDeductionRadius.BendDeductionCorrection,
          lessAngleBendDeductionRadius.BendRadiusCorrection, bigAngleBendDeductionRadius.BendRadiusCorrection);
        // As in the first method, the result is the less-angle lookup, whose K factor is the one
        // copied to the feature below.
        resultBendDeductionRadiusCorrection = lessAngleBendDeductionRadius;
      }
      else
      {
        TcBendFactorParams bendFactorParams = TcBendDeductionRadiusCorrectionHelper.GetBendFactorParams(
          materialThickness,
          cadBendFeatureToolType.LowerToolCategory, cadBendFeatureToolType.UpperToolCategory,
          mBendFeature.BendingMethod, innerRadius, outerBendAngle,
          cadBendFeatureToolType.DieWidth, cadBendFeatureToolType.UpperToolRadius, cadBendFeatureToolType.GrooveRadius,
          cadBendFeatureToolType.GrooveGroundWidth, cadBendFeatureToolType.DieAngle, 
          cadBendFeatureToolType.LowerToolRadius);

        // Single-step lookup at the supplement of the bend angle, carrying the K factor as well.
        resultBendDeductionRadiusCorrection = TcBendDeductionRadiusCorrectionHelper.GetDeductionAndRadius(
          new TsBendFactorParamsProvider()
          {
            BendFactorParams = bendFactorParams,
            UnfoldStrategy = cadBendFeatureToolType.UnfoldStrategy,
            IsToConsiderUnfoldStrategy = cadBendFeatureToolType.IsUserModifiedUnfoldStrategy,
            WorkStep = cadBendFeatureToolType.CadBendFeature.WorkStep,
            KFactor = cadBendFeatureToolType.KFactor,
            IsKFactorUserDefined = cadBendFeatureToolType.IsKFactorUserDefined
          },
          bendTechnologyProvider, rawMaterialInfo, materialInfo, technologyType);

        // A deduction within TcAccuracy's zero tolerance leaves the stored allowance as it was.
        if (TcAccuracy.CompareLengths(resultBendDeductionRadiusCorrection.BendDeductionCorrection, 0) != 0)
        {
          mBendFeature.SheetMetalBend.SetBendAllowance(-resultBendDeductionRadiusCorrection.BendDeductionCorrection,
            materialThickness, innerRadius, bendAngle);
        }
      }

      // Writes the K factor of the returned lookup onto the feature, which happens in both
      // branches. In the multi-step case it comes from the less-angle lookup.
      mBendFeature.KFactor = resultBendDeductionRadiusCorrection.KFactor;
      return resultBendDeductionRadiusCorrection;
    }
  }
}
