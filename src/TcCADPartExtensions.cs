/*
 * Applies edits from a TcCADParam to a sheet-metal TcCADPart and its bend and form features, and
 * answers validation, export-plane and notch questions about the part. Most bend edits first
 * expand the selection through TcCoupledFeatureHelper.GetCoupledFeatures, so coupled bends change
 * together. They then set a feature property and write the same value as a text attribute on the
 * SpaceClaim bend or form. Radius and angle edits run inside TcKernel.Execute within an undo
 * transaction, and that transaction is rolled back when any bend rejects the value. Validation
 * queries build a fresh TcCADValidator on every call, and several members reach the folded part by
 * casting CadPartGeometry.SpaceClaimCADPart to TcSpaceClaimPart.
 */
namespace Valdano.DradaRio.BoostDesign
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using SpaceClaim.Api.V16;
  using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
  using Valdano.DradaRio.AppFW.BaseFramework.Command;
  using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
  using Valdano.DradaRio.AppFW.BaseFramework.UndoRedo;
  using Valdano.DradaRio.AppFW.BaseFramework.UnitConversion.Extensions;
  using Valdano.DradaRio.AppFW.DocumentManagement;
  using Valdano.DradaRio.AppFW.MVVM.ViewModel;
  using Valdano.DradaRio.AppFW.UserTaskFramework;
  using Valdano.DradaRio.BoostDesign.CADValidator;
  using Valdano.DradaRio.BoostDesign.Utilities;
  using Valdano.DradaRio.Common.CommonConstants;
  using Valdano.DradaRio.Common.Infrastructure.Logging;
  using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
  using Valdano.DradaRio.CADInfrastructure;
  using Valdano.DradaRio.DesignInfrastructure;
  using Valdano.DradaRio.ImportExport.Api;
  using Valdano.DradaRio.ImportExport.Api.SheetMetal;
  using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
  using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Extensions;
  using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
  using Valdano.DradaRio.SystemFW;
  using Valdano.DradaRio.SystemFW.Helper;
  using Valdano.DradaRio.SystemFW.Interface;
  using Valdano.DradaRio.SystemFW.Units;
  using Valdano.DradaRio.ValdanoTechInfraInterface;
  using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
  using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
  using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider;

  public static class TcCADPartExtensions
  {
    /// <summary>
    /// Expects the active document to have at least one component and reads the children of the
    /// first component's part. It picks the first child with a valid flat pattern and sets IsValid
    /// to true only when that child's part is an unfold part. It never sets IsValid to false, so a
    /// part that is already valid stays valid.
    /// </summary>
    public static void AssignUnfoldedComponentToPart(this TcCADPart cadPart, TiDocument activeDocument)
    {
      var modelerPart = activeDocument.Components.FirstOrDefault().ModelerPart;
      TcComponent flatPatternComponent = null;
      foreach (var component in modelerPart.Components)
      {
        if (component.IsFlatPatternValid())
        {
          flatPatternComponent = component;
          break;
        }
      }

      if (flatPatternComponent != null &&
          flatPatternComponent.ModelerPart.IsUnfoldPart)
      {
        cadPart.IsValid = true;
      }
    }

    public static bool ThickenUp(this TcCADPart cadPart)
    {
      // The folded part is the geometry that gets thickened; the cast assumes the SpaceClaim part
      // wrapper is a TcSpaceClaimPart.
      Part foldedPart = ((TcSpaceClaimPart)cadPart.CadPartGeometry.SpaceClaimCADPart).GetFoldedPart();
      string rawMatName = string.Empty;
      string rawMatValue = string.Empty;
      // Without a raw material, both names go to ThickenUpPart as empty strings instead of null.
      if (cadPart.RawMaterial != null)
      {
        rawMatName = cadPart.RawMaterial.RawMaterialName;
        rawMatValue = cadPart.RawMaterial.Material.Name;
      }

      return Tc2DProcessingUtility.ThickenUpPart(foldedPart, GetNotchReplacementOptions(cadPart), rawMatName, rawMatValue, cadPart.GetThickness().Value);
    }

    public static IEnumerable<Ts2DImportErrorInfo> GetImportErrors(this TcCADPart cadPart)
    {
      return Tc2DProcessingUtility.GetImportErrors(((TcSpaceClaimPart)cadPart.CadPartGeometry.SpaceClaimCADPart).GetFoldedPart());
    }

    public static void Add2DFormFeatures(this TcCADPart cadPart, Tc2DFormFeature feature)
    {
      cadPart.Add2DFormFeature(feature);
    }

    public static void Update2DFormFeatures(this TcCADPart cadPart, IEnumerable<Tc2DFormFeature> features)
    {
      cadPart.Update2DFormFeatures(features);
    }

    /// <summary>
    /// Short-circuit order matters: the null and export-type checks run before the cast and the
    /// folded-part lookup. The result is true only when a datum plane whose name matches the 2D
    /// export plane name, ignoring case, already exists on the folded part.
    /// </summary>
    private static bool IsToUpdate2DExportPlane(this TcCADPart cadPart)
    {
      return cadPart != null && cadPart.ExportGeometryType != TeGeoExportGeometryType.EDXF
             && cadPart.CadPartGeometry != null
             && ((TcSpaceClaimPart)cadPart.CadPartGeometry.SpaceClaimCADPart).GetFoldedPart().DatumPlanes.Any(dp => dp.Name.Equals(TcSpaceClaimUtils.Get2DExportPlaneName(), StringComparison.CurrentCultureIgnoreCase));
    }

    /// <summary>
    /// Regenerates an existing 2D export plane without validation and then rebuilds the 2D form
    /// features from the current profiles. It does nothing for EDXF parts or for parts that have no
    /// export plane yet.
    /// </summary>
    public static void ValidateAndUpdate2DExportPlane(this TcCADPart cadPart)
    {
      if (IsToUpdate2DExportPlane(cadPart))
      {
        Command.GetCommand("Export2DViewCommand").ExecuteWithData("DoNotValidate");
        CreateAndUpdate2DFormFeatures(cadPart);
      }
    }

    /// <summary>
    /// Unlike ValidateAndUpdate2DExportPlane, this does not require an existing export plane and
    /// does not refresh the 2D form features. The return value tells whether the export command was
    /// issued.
    /// </summary>
    public static bool Create2DExportPlane(this TcCADPart cadPart)
    {
      bool isExportableDFM = cadPart != null && cadPart.ExportGeometryType != TeGeoExportGeometryType.EDXF
                                             && cadPart.CadPartGeometry != null;
      if (isExportableDFM)
      {
        Command.GetCommand("Export2DViewCommand").ExecuteWithData("DoNotValidate");
      }

      return isExportableDFM;
    }

    /// <summary>
    /// Combines the bends reported by IsCoupledBend with the given bend itself. Distinct removes
    /// the repeat when IsCoupledBend already contains that bend, and it is evaluated lazily when
    /// the result is enumerated.
    /// </summary>
    public static IEnumerable<TcCADBendFeature> GetAllCoupledFeatures(this TcCADPart cadPart, TcCADBendFeature cadBendFeature)
    {
      List<TcCADBendFeature> features = new List<TcCADBendFeature>();
      IEnumerable<TcCADBendFeature> mainCadBendFeatures = cadPart.IsCoupledBend(cadBendFeature);
      features.AddRange(mainCadBendFeatures);
      features.Add(cadBendFeature);
      return features.Distinct();
    }

    public static bool VerifyPartBendsAndForms(this TcCADPart cadPart, TiBendTechnologyProvider bendToolProvider)
    {
      var validator = new TcCADValidator(cadPart, bendToolProvider);
      return validator.VerifyPartBendsAndForms();
    }

    /// <summary>
    /// Keeps StrBendingMethod and the BENDING_METHOD attribute in step on every coupled bend.
    /// </summary>
    public static void ChangeBendMethod(this TcCADPart cadPart, TcCADParam cadParams)
    {
      var cadFeatures = TcCoupledFeatureHelper.GetCoupledFeatures(cadParams, cadPart);
      foreach (var cadFeature in cadFeatures)
      {
        cadFeature.StrBendingMethod = cadParams.PDMPropertyStringValue;
        cadFeature.SheetMetalBend.SetTextAttribute("BENDING_METHOD", cadFeature.StrBendingMethod);
      }
    }

    public static void ChangeExportGeometryTypeProperty(this TcCADPart cadPart, TcCADParam cadParam, TcOrderInfo orderInfo)
    {
      // Enum.Parse throws ArgumentException when the string names no TeGeoExportGeometryType
      // member.
      TeGeoExportGeometryType geoExportGeometryType = (TeGeoExportGeometryType)Enum.Parse(typeof(TeGeoExportGeometryType), cadParam.PDMPropertyStringValue);
      cadPart.ExportGeometryType = geoExportGeometryType;

      // A status message is reported only for DFM export with a known order whose sheet-metal data
      // session has no geo file in its fab. The type is still changed either way.
      if (geoExportGeometryType == TeGeoExportGeometryType.DFM 
        && orderInfo != null 
        && !TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>()
              .GetDataSession(orderInfo.OrderId, Valdano.DradaRio.Interface.AppFW.AppFWInterface.TeTechnologyContext.Sheetmetal)
              .IsFabContainsGeoFile())
      {
        TcMessageUtility.ReportStatus(23311155);
      }

      // Only EDXF export uses the 2D export plane geometry; every other type clears the flag.
      if (geoExportGeometryType == TeGeoExportGeometryType.EDXF)
      {
        cadPart.Use2DExportPlaneGeometry = true;
      }
      else
      {
        cadPart.Use2DExportPlaneGeometry = false;
      }
    }

    public static void ChangePreBendAngle(this TcCADPart cadPart, TcCADParam cadParams)
    {
      var cadFeatures = TcCoupledFeatureHelper.GetCoupledFeatures(cadParams, cadPart);
      foreach (var cadFeature in cadFeatures)
      {
        // The invariant culture keeps the decimal point stable, so 90.5 is stored as "90.5" even
        // under a culture that writes "90,5".
        cadFeature.SheetMetalBend.SetTextAttribute("PRE_BEND_ANGLE", Convert.ToString(cadParams.PDMPropertyAngleValue.Value, System.Globalization.CultureInfo.InvariantCulture));
      }
    }

    /// <summary>
    /// For each coupled bend, this stores the user's bend allowance, marks the unfold strategy as
    /// user defined, and then derives the K-factor. The K-factor comes from that allowance together
    /// with the bend's current angle, inner radius and the part thickness, so the stored values
    /// stay consistent.
    /// </summary>
    public static void ChangeBendAllowance(this TcCADPart cadPart, TcCADParam cadParams, TiBendTechnologyProvider bendToolProvider)
    {
      var length = cadParams.PDMPropertyLengthValue;

      var cadFeatures = TcCoupledFeatureHelper.GetCoupledFeatures(cadParams, cadPart);
      foreach (var cadFeature in cadFeatures)
      {
        cadFeature.BendAllowance = length;
        cadFeature.SheetMetalBend.SetTextAttribute("BEND_ALLOWANCE_TYPE", TeUnfoldStrategyType.UserDefined.ToString());
        cadFeature.SheetMetalBend.SetTextAttribute("USER_UPDATED_FEATURE", "CAD_FEATURE_UNFOLD_STRATEGY");
        var thickness = cadPart.GetThickness().Value;
        var angle = cadFeature.SheetMetalBend.GetBendAngle();
        var innerRadius = cadFeature.SheetMetalBend.GetBendInnerRadius();
        var kFactor = TcBendFactorCalculator.CalculateKFactorFromBendAllowance(length.Value, angle, innerRadius, thickness);
        SpaceClaim.Api.V16.Bend.ToDeduction(length.Value, innerRadius, thickness, angle);
        cadFeature.KFactor = kFactor;
      }
    }


    /// <summary>
    /// isRadiusSet is captured by the command lambda and read after Execute returns. The loop stops
    /// at the first bend that rejects the radius, but earlier bends were already changed, so the
    /// rollback is what undoes them. Rollback has to happen before StopTransaction.
    /// </summary>
    public static void ChangeBendRadius(this TcCADPart cadPart, TcCADParam cadParams)
    {
      double radius = cadParams.PDMPropertyLengthValue.Value;
      var cadFeatures = TcCoupledFeatureHelper.GetCoupledFeatures(cadParams, cadPart);
      var transaction = TcComponentRegistry.Instance.GetRegisteredComponent<TiSpaceClaimUndoManager>();
      var isRadiusSet = true;
      transaction.StartTransaction();
      TcKernel.Execute(
          "Set Radius" /*do not localize*/, new TdCommandTask(
              () =>
              {
                foreach (var cadFeature in cadFeatures)
                {
                  isRadiusSet = cadFeature.SetBendRadius(radius, cadPart.GetThickness().Value);
                  if (!isRadiusSet)
                  {
                    break;
                  }

                  // Once a bend accepts the new radius, its lower and upper tool type and group
                  // attributes are cleared.
                  cadFeature.SheetMetalBend.RemoveTextAttribute("LOWER_TOOL_TYPE");
                  cadFeature.SheetMetalBend.RemoveTextAttribute("UPPER_TOOL_TYPE");
                  cadFeature.SheetMetalBend.RemoveTextAttribute("UPPER_TOOL_GROUP");
                  cadFeature.SheetMetalBend.RemoveTextAttribute("LOWER_TOOL_GROUP");
                }
              }));

      if (!isRadiusSet)
      {
        transaction.RollbackTransaction();
      }

      transaction.StopTransaction();
    }

    /// <summary>
    /// Only InvalidOperationException and InvalidCastException are logged and swallowed; any other
    /// exception reaches the caller. A null, component-less or deleted part is skipped.
    /// </summary>
    public static void RemoveAttributeFromFaces(this TcCADPart cadPart)
    {
      try
      {
        if (cadPart != null && cadPart.Component != null && !cadPart.Component.IsDeleted)
        {
          cadPart.Component.ModelerPart.GetPart().RemoveAnchorFaceAttributeFromFaces();
        }
      }
      catch (InvalidOperationException ioe)
      {
        TcLogger.LogMessage(ioe);
      }
      catch (InvalidCastException ice)
      {
        TcLogger.LogMessage(ice);
      }
    }

    /// <summary>
    /// Without an anchor face, no bend changes and the transaction stops with no rollback. The
    /// selected bends are grouped by primary bend. For each primary, the reference face is chosen
    /// on the primary's bend faces relative to the anchor face, and that same face is passed to its
    /// coupled bends. The finally block makes the rollback and stop run even if Execute throws.
    /// </summary>
    public static void ChangeBendAngle(this TcCADPart cadPart, TcCADParam cadParams)
    {
      var transaction = TcComponentRegistry.Instance.GetRegisteredComponent<TiSpaceClaimUndoManager>();
      var isAngleSet = true;
      transaction.StartTransaction();
      try
      {
        TcKernel.Execute(
            "Set Bend Angle" /*do not localize*/, new TdCommandTask(
                () =>
                {
                  var anchorFace = cadPart.GetAnchorFace();
                  if (anchorFace != null)
                  {
                    double angle = cadParams.PDMPropertyAngleValue.Value;
                    var allBendFeatures = cadParams.CADFeatureList.OfType<TcCADBendFeature>().ToList();
                    var mapPrimaryAndCoupleBends = GetMapOfPrimaryAndCoupledBends(cadPart, allBendFeatures);
                    foreach (var feature in mapPrimaryAndCoupleBends.Keys)
                    {
                      var faceToBeModified = feature.SheetMetalBend.BendFaces.GetReferenceFace(anchorFace);
                      isAngleSet = feature.SetBendAngle(angle, faceToBeModified);
                      if (!isAngleSet)
                      {
                        break;
                      }

                      var coupledFeatures = mapPrimaryAndCoupleBends[feature];
                      foreach (var coupledFeature in coupledFeatures)
                      {
                        isAngleSet = coupledFeature.SetBendAngle(angle, faceToBeModified);
                        if (!isAngleSet)
                        {
                          break;
                        }
                      }

                      // The inner break leaves only the coupled-bend loop, so this second check is
                      // needed to stop processing the remaining primaries.
                      if (!isAngleSet)
                      {
                        break;
                      }

                      // Tool attributes are cleared only after the primary and all of its coupled
                      // bends have accepted the angle.
                      var attributeList = new List<string>
                                            {
                                              "LOWER_TOOL_TYPE", 
                                              "UPPER_TOOL_TYPE", 
                                              "UPPER_TOOL_GROUP", 
                                              "LOWER_TOOL_GROUP" 
                                            };
                      foreach (var attribute in attributeList)
                      {
                        feature.SheetMetalBend.RemoveTextAttribute(attribute);
                        foreach (var coupledFeature in coupledFeatures)
                        {
                          coupledFeature.SheetMetalBend.RemoveTextAttribute(attribute);
                        }
                      }
                    }
                  }
                }));
      }
      finally
      {
        if (!isAngleSet)
        {
          transaction.RollbackTransaction();
        }

        transaction.StopTransaction();
      }
    }

    /// <summary>
    /// The deduction is applied first. The K-factor is then derived from the feature's
    /// BendAllowance as it stands after SetBendDeduction, not from the deduction length itself.
    /// Thickness is read again on each pass.
    /// </summary>
    public static void ChangeBendDeduction(this TcCADPart cadPart, TcCADParam cadParams, TiBendTechnologyProvider bendToolProvider)
    {
      var length = cadParams.PDMPropertyLengthValue;

      var cadFeatures = TcCoupledFeatureHelper.GetCoupledFeatures(cadParams, cadPart);
      foreach (var cadFeature in cadFeatures)
      {
        cadFeature.SetBendDeduction(length.Value, cadPart.GetThickness().Value);
        cadFeature.SheetMetalBend.SetTextAttribute("BEND_ALLOWANCE_TYPE", TeUnfoldStrategyType.UserDefined.ToString());
        cadFeature.SheetMetalBend.SetTextAttribute("USER_UPDATED_FEATURE", "CAD_FEATURE_UNFOLD_STRATEGY");
        var thickness = cadPart.GetThickness().Value;
        var angle = cadFeature.SheetMetalBend.GetBendAngle();
        var innerRadius = cadFeature.SheetMetalBend.GetBendInnerRadius();  
        var kFactor = TcBendFactorCalculator.CalculateKFactorFromBendAllowance(cadFeature.BendAllowance.Value, angle, innerRadius, thickness);
        cadFeature.KFactor = kFactor;
      }
    }

    /// <summary>
    /// Steps above one force a static segment bend. For example, 3 steps give StaticSegmentBend,
    /// while 1 step restores the bending type read back from the SpaceClaim bend.
    /// </summary>
    public static void ChangeBendSteps(this TcCADPart cadPart, TcCADParam cadParams)
    {
      var steps = cadParams.PDMPropertyInt32Value;

      var cadFeatures = TcCoupledFeatureHelper.GetCoupledFeatures(cadParams, cadPart);
      foreach (var cadFeature in cadFeatures)
      {
        cadFeature.BendSteps = steps;
        cadFeature.BendingType = cadFeature.BendSteps > 1 ? TeBendingType.StaticSegmentBend : cadFeature.SheetMetalBend.GetBendingType();
      }
    }

    public static IEnumerable<TcCADBendFeature> GetUnAssignedCadBendFeatures(this TcCADPart cadPart, TiBendTechnologyProvider bendToolProvider)
    {
      var validator = new TcCADValidator(cadPart, bendToolProvider);
      return validator.GetUnAssignedCadBendFeatures();
    }

    public static IEnumerable<TcCADBendFeature> GetUnAssignedCadBendFeaturesGad(this TcCADPart cadPart, IEnumerable<TcCADBendFeature> cadBendFeatures, TiBendTechnologyProvider bendToolProvider)
    {
      var validator = new TcCADValidator(cadPart, bendToolProvider);
      return validator.GetUnAssignedCadBendFeaturesGad(cadBendFeatures);
    }

    public static IEnumerable<bool> VerifyToolCategory(this TcCADPart cadPart, TiBendTechnologyProvider bendToolProvider)
    {
      var validator = new TcCADValidator(cadPart, bendToolProvider);
      return validator.VerifyToolCategory();
    }

    public static void SetMaterialName(this TcCADPart cadPart, string materialName)
    {
      cadPart.Component.ModelerPart.MaterialName = materialName;
    }

    /// <summary>
    /// Bend features in the list are ignored; only form features receive the status.
    /// </summary>
    public static void ApplyProcessStatus(this TcCADPart cadPart, TcCADParam cadParams)
    {
      var processStatus = (TeProcessStatus)cadParams.PDMPropertyInt32Value;
      foreach (var cadFeature in cadParams.CADFeatureList)
      {
        if (cadFeature is TcCADFormFeature)
        {
          ApplyProcessStatusToFormFeatures(cadFeature, processStatus);
        }
      }
    }

    /// <summary>
    /// The regex inserts an underscore wherever a lowercase letter is followed by an uppercase one,
    /// and the result is upper-cased. A name such as NotProcessed is stored as "NOT_PROCESSED".
    /// Non-form features are ignored.
    /// </summary>
    public static void ApplyProcessStatusToFormFeatures(TcCADFeature cadFeature, TeProcessStatus processStatus)
    {
      var formFeature = cadFeature as TcCADFormFeature;
      if (formFeature != null)
      {
        formFeature.FeatureProcessStatus = processStatus;
        formFeature.SheetMetalForm.SetTextAttribute("PROCESS_STATUS", System.Text.RegularExpressions.Regex.Replace(processStatus.ToString(), "(?<=[a-z])(?=[A-Z])", "_").ToUpperInvariant());
      }
    }

    /// <summary>
    /// Returns the feature's position in the enumeration order of the PrimaryAndCoupledBends keys.
    /// When the feature is not a key, the result equals the key count; for example, 3 keys and no
    /// match give 3. The static Equals tolerates null on either side.
    /// </summary>
    public static int GetCADBendFeatureIndex(this TcCADPart cadPart, TcCADBendFeature unAssignedCadBendFeature)
    {
      int indexVal = 0;
      foreach (var cadBendFeatureKey in cadPart.PrimaryAndCoupledBends.Keys)
      {
        if (Equals(cadBendFeatureKey, unAssignedCadBendFeature))
        {
          return indexVal;
        }

        indexVal++;
      }

      return indexVal;
    }

    /// <summary>
    /// Returns null for a null part, a missing component or a deleted component instead of
    /// throwing.
    /// </summary>
    public static TcFace GetAnchorFace(this TcCADPart cadPart)
    {
      TcFace anchorFace = null;
      if (cadPart != null && cadPart.Component != null && !cadPart.Component.IsDeleted)
      {
        anchorFace = cadPart.Component.ModelerPart.GetPart().GetFlodedPartAnchorFace();
      }

      return anchorFace;
    }

    /// <summary>
    /// Stores the assembly state string as the AsmProcessState attribute and clears IsValid so that
    /// validity is worked out again. Null parts and deleted geometry are left untouched.
    /// </summary>
    public static void UpdateAssemblyProcessStatus(this TcCADPart cadPart, TcCADParam cadParam)
    {
      var assemblyState = cadParam.PDMPropertyStringValue;
      if (cadPart != null && cadPart.CadPartGeometry != null && !cadPart.CadPartGeometry.IsDeleted())
      {
        cadPart.IsValid = false; // To recalculate validity
        cadPart.CadPartGeometry.SetTextAttribute("AsmProcessState", assemblyState);
      }
    }

    /// <summary>
    /// Takes the difference between the modeler thickness and the raw material thickness and
    /// compares it with the AutoUpdateThicknessTolerance setting, which starts at 0. The result is
    /// false only when the difference is non-zero and its magnitude does not compare as greater
    /// than the tolerance. For example, with a modeler thickness of 2.0, a raw thickness of 1.5 and
    /// a tolerance of 1.0, the difference is 0.5 and the result is false. A difference of 0 gives
    /// true, and so does a difference of 1.5. The method expects RawMaterial and Component to be
    /// set.
    /// </summary>
    public static bool IsCadPartGeometryThicknessUpdated(this TcCADPart cadPart)
    {
      var result = true;
      double toleranceValue = 0D;
      TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue("SheetMetal.Design.AutoUpdateThicknessTolerance", out toleranceValue);

      var rawMatThickness = cadPart.RawMaterial.RawMaterialThickness.Value;
      var oldPartThickness = cadPart.Component.ModelerPart.Thickness - rawMatThickness;
      if (TcAccuracy.CompareLengths(oldPartThickness, 0) != 0 && TcAccuracy.CompareLengths(Math.Abs(oldPartThickness), toleranceValue) != 1)
      {
        result = false;
      }

      return result;
    }
 
    /// <summary>
    /// Parses the new notch option, which throws on an unknown name, and then resets the notch type
    /// to the DefaultNotchSizeType setting. When that setting is missing, empty or not a valid
    /// TeNotchReplacementType, the current type is kept.
    /// </summary>
    public static void UpdateNotchReplacementOption(this TcCADPart cadPart, TcCADParam cadParam)
    {
      var notchSize = cadParam.PDMPropertyStringValue;
      if (cadPart != null && cadPart.CadPartGeometry != null && !cadPart.CadPartGeometry.IsDeleted())
      {
        cadPart.IsValid = false; // To recalculate validity
        cadPart.NotchReplacementOption = (TeNotchReplacementOption)Enum.Parse(typeof(TeNotchReplacementOption), notchSize);

        string defaultNotchSizeType = null;
        TeNotchReplacementType defaultNotchReplacementType;
        if (TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue("SheetMetal.CuttingGeometry.DefaultNotchSizeType", out defaultNotchSizeType)
            && !string.IsNullOrEmpty(defaultNotchSizeType)
            && Enum.TryParse(defaultNotchSizeType, out defaultNotchReplacementType))
        {
          if (!cadPart.NotchReplacementType.Equals(defaultNotchReplacementType))
          {
            cadPart.NotchReplacementType = defaultNotchReplacementType;
          }
        }
      }
    }

    /// <summary>
    /// Enum.Parse throws on an unknown notch type name. IsValid is cleared so that validity is
    /// worked out again.
    /// </summary>
    public static void UpdateNotchReplacementType(this TcCADPart cadPart, TcCADParam cadParam)
    {
      var notchType = cadParam.PDMPropertyStringValue;
      if (cadPart != null && cadPart.CadPartGeometry != null && !cadPart.CadPartGeometry.IsDeleted())
      {
        cadPart.IsValid = false; // To recalculate validity
        cadPart.NotchReplacementType = (TeNotchReplacementType)Enum.Parse(typeof(TeNotchReplacementType), notchType);
      }
    }

    /// <summary>
    /// Bundles the part's notch type and option with the allowed sizes from GetNotchSizes;
    /// ThickenUp passes this bundle on.
    /// </summary>
    public static TsReNotchSettings GetNotchReplacementOptions(this TcCADPart cadPart)
    {
      return new TsReNotchSettings(cadPart.NotchReplacementType, cadPart.NotchReplacementOption, GetNotchSizes(cadPart));
    }

    /// <summary>
    /// Maps each selected bend to its primary bend and that primary's coupled list. A selected
    /// primary maps to itself. A selected coupled bend adds every primary whose list contains it. A
    /// bend that is neither gets no entry. For example, with primary A coupled to [B], the
    /// selection [B, A] yields only {A: [B]}, so the pair is edited once.
    /// </summary>
    public static Dictionary<TcCADBendFeature, IEnumerable<TcCADBendFeature>> GetMapOfPrimaryAndCoupledBends(this TcCADPart cadPart, List<TcCADBendFeature> bendFeatures)
    {
      Dictionary<TcCADBendFeature, IEnumerable<TcCADBendFeature>> map = new Dictionary<TcCADBendFeature,IEnumerable<TcCADBendFeature>>();
      foreach (var feature in bendFeatures)
      {
        if (!map.ContainsKey(feature))
        {
          if (cadPart.PrimaryAndCoupledBends.ContainsKey(feature))
          {
            map.Add(feature, cadPart.PrimaryAndCoupledBends[feature]);
          }
          else
          {
            // The ContainsKey test inside Where runs lazily during enumeration, which stops
            // Dictionary.Add from throwing on a primary that was added earlier in this loop.
            foreach (var pair in cadPart.PrimaryAndCoupledBends.Where(pair => !map.ContainsKey(pair.Key) && pair.Value.Any(b => b.Equals(feature))))
            {
              map.Add(pair.Key, pair.Value);
            }
          }
        }
      }

      return map;
    }

    /// <summary>
    /// Builds one 2D form feature for each non-deleted cross-section of the component's 2D form
    /// profile. The list is still passed to Update2DFormFeatures even when it stays empty because
    /// the component is missing or deleted.
    /// </summary>
    public static void CreateAndUpdate2DFormFeatures(this TcCADPart cadPart)
    {
      List<Tc2DFormFeature> input2DFormFeatures = new List<Tc2DFormFeature>();
      if (cadPart.Component != null && !cadPart.Component.IsDeleted)
      {
        var componentPart = cadPart.Component.ModelerPart;
        if (componentPart != null)
        {
          var crossSections = componentPart.Get2DFormProfile();
          foreach (var crossSection in crossSections)
          {
            if (!crossSection.IsDeleted)
            {
              input2DFormFeatures.Add(new Tc2DFormFeature(crossSection));
            }
          }
        }
      }

      cadPart.Update2DFormFeatures(input2DFormFeatures);
    }

    /// <summary>
    /// The plane is chosen in order of preference. First comes a plane named as the 2D export
    /// plane, then a plane named "2D Import" that carries an Import_Plane attribute, and last the
    /// active window's active datum. If the component has no datum planes at all, the result is
    /// null even when an active datum exists.
    /// </summary>
    public static TcDatumPlane GetCuttinGeometryPlane(this TcCADPart cadPart)
    {
      TcDatumPlane datum = null;
      if (cadPart != null && cadPart.Component != null && !cadPart.Component.IsDeleted)
      {
        var foldedPartDatumPlane = cadPart.Component.DatumPlanes.ToList();
        if (foldedPartDatumPlane.Any())
        {
          datum = foldedPartDatumPlane.FirstOrDefault(dp => dp.Name.Equals(GeometryResource.ExportPlane2DName, StringComparison.CurrentCultureIgnoreCase));
          if (datum == null)
          {
            // The attribute value is not needed; GetTextAttribute is used here only as a presence
            // test.
            string unused = string.Empty;
            datum = foldedPartDatumPlane.Where(datumPlane => datumPlane.GetTextAttribute("Import_Plane", out unused) && datumPlane.Name.Equals("2D Import", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            if (datum == null && Window.ActiveWindow != null && Window.ActiveWindow.ActiveContext != null && Window.ActiveWindow.ActiveContext.ActiveDatum != null)
            {
              datum = new TcDatumPlane(new TcSpaceClaimDatumPlane(Window.ActiveWindow.ActiveContext.ActiveDatum.Master));
            }
          }
        }
      }

      return datum;
    }

    /// <summary>
    /// When a punch notch tool list is configured, the sizes are the first tool parameter of each
    /// listed tool matching the square or round notch option. Any other option yields an empty
    /// list, and there is no fallback to AllowedNotchSizes. Only when no tool list is configured
    /// are the AllowedNotchSizes parsed into lengths and returned in millimetres.
    /// </summary>
    private static List<double> GetNotchSizes(this TcCADPart cadPart)
    {
      List<double> notchSizes = new List<double>();
      var applicationSettingsManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
      string punchNotchToolList;
      if (applicationSettingsManager.TryGetValue("SheetMetal.CuttingGeometry.NotchPunchToolList", out punchNotchToolList) && !string.IsNullOrEmpty(punchNotchToolList))
      {
        // The tool data provider comes from the cut tool cache, built over the data-driven cut
        // tool facade.
        var toolDataProvider = TcCutToolCacheBuilder.Cache(TcUnityHelper.ResolveInterface<TiCutToolUtilityFacade>("DataProviders", TeConfiguration.DataDriven));
        List<TiCutTool> notchTools = new List<TiCutTool>();
        if (cadPart.NotchReplacementOption == TeNotchReplacementOption.SquareNotch)
        {
          var squareNotchTools = toolDataProvider.GetToolsFromToolListByToolType(punchNotchToolList, TeCutToolType.SquareNotchPunch).ToList();
          notchTools.AddRange(squareNotchTools);
        }
        else if (cadPart.NotchReplacementOption == TeNotchReplacementOption.RoundNotch)
        {
          var roundNotchTools = toolDataProvider.GetToolsFromToolListByToolType(punchNotchToolList, TeCutToolType.RoundNotchPunch).ToList();
          notchTools.AddRange(roundNotchTools);
        }

        if (notchTools.Any())
        {
          var convertedToolLengthToCadLength = notchTools.Select(r => r.ToolParametersValue1).ToList();
          if (convertedToolLengthToCadLength.Any())
          {
            notchSizes.AddRange(convertedToolLengthToCadLength);
          }
        }
      }
      else
      {
        string notchSizeSetting;
        if (applicationSettingsManager.TryGetValue("SheetMetal.CuttingGeometry.AllowedNotchSizes", out notchSizeSetting) && !string.IsNullOrEmpty(notchSizeSetting))
        {
          var lengths = notchSizeSetting.ParseStringToLengths().ToList();
          if (lengths.Any())
          {
            notchSizes.AddRange(lengths.Select(l => l.ValueMM));
          }
        }
      }
      
      return notchSizes;
    }
  }
}
