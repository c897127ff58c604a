/*
 * Resolves a part's raw material from the material library and reports how far its material and
 * thickness could be verified. Build either looks up a raw material directly by name, or verifies
 * a material name (falling back to a configured default) and then checks the part thickness
 * against that material's allowed thicknesses. In the second case it snaps to the closest allowed
 * thickness within a configured tolerance, then queries the provider by name, thickness,
 * neutrality and optionally the document unit system. The two verification flags feed
 * GetRawMaterialState, whose state is returned together with the material. The BuildRawMaterial
 * variants hand creation to TcMaterialCreator and wrap what it returns.
 */
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.CoreComponents.Interface.Persistence;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;

namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
    public class TcRawMaterialBuilder
    {
        /// <summary>
        /// Obtained once from the factory in the constructor and used for every catalog query.
        /// </summary>
        private readonly TiMaterialProvider mMaterialProvider;

        public TcRawMaterialBuilder(TiMaterialProviderFactory materialProviderFactory)
        {
            mMaterialProvider = materialProviderFactory.GetMaterialProvider();
        }

        /// <summary>
        /// Both flags true keeps OverallMaterialCondition, and both false gives
        /// BothMaterialAndThicknessNotAvailable. Otherwise exactly one inner branch applies, for
        /// example a verified material with an unverified thickness gives
        /// MaterialThicknessNotAvailable.
        /// </summary>
        public TeCADPartState GetRawMaterialState(bool materialVerified, bool thicknessVerified)
        {
            var materialState = TeCADPartState.OverallMaterialCondition;

            if (!materialVerified && !thicknessVerified)
            {
                materialState = TeCADPartState.BothMaterialAndThicknessNotAvailable;
            }
            else
            {
                if (!materialVerified)
                {
                    materialState = TeCADPartState.MaterialNotAvailable;
                }

                if (!thicknessVerified)
                {
                    materialState = TeCADPartState.MaterialThicknessNotAvailable;
                }
            }
            return materialState;
        }

        /// <summary>
        /// Returns the first matching raw material, or null, with a Material-type state. A
        /// TcPersistenceException is logged and reported instead of thrown, which keeps the flags
        /// set before it; other exceptions propagate.
        /// </summary>
        public TcResult<TsResultInfo, TcRawMaterial> Build(
                    TsMaterilaInfo materialInfo, 
                    bool isUseNonNeutralMaterial,
                    bool isUnitSystemDependent)
        {
            var materialName = string.Empty;
            var materialVerified = false;
            var thicknessVerified = false;
            TcRawMaterial rawMaterial = null;
            try
            {
                // A raw material name takes precedence, so MaterialName and PartThickness are
                // ignored and a hit marks material and thickness verified at once.
                if (!string.IsNullOrEmpty(materialInfo.RawMaterialName))
                {
                    var listOfMaterials = 
                                mMaterialProvider.GetRawMaterials()
                                                 .Where(rm => rm.RawMaterialName == materialInfo.RawMaterialName)
                                                 .IncludeNonNeutral(isUseNonNeutralMaterial)
                                                 .ToList();
                    if (listOfMaterials.Any())
                    {
                        rawMaterial = TcMaterialCreator.CreateRawMaterial(listOfMaterials.First());
                        materialVerified = true;
                        thicknessVerified = true;
                    }
                    else
                    {
                        // No match leaves both flags false, which later yields
                        // BothMaterialAndThicknessNotAvailable.
                        TcMessageUtility.ReportStatus(23311174, TeMessageType.Warning, new[] { materialInfo.RawMaterialName });
                        TcMessageUtility.LogMessageInEnglish(23311174, TeLoggingLevel.Warning, materialInfo.RawMaterialName);
                    }
                }
                else
                {
                    // Only a verified name goes on to thickness checking. Otherwise both flags
                    // stay false and the state becomes BothMaterialAndThicknessNotAvailable.
                    materialName = GetMaterialName(materialInfo, out materialVerified);
                    if (materialVerified)
                    {
                        // Selects which thickness list the verifier uses. It stays DefaultUnit
                        // unless the call is unit-dependent and the document is Metric or US.
                        var unitSystem = TeThicknessFilteringUnitSystem.DefaultUnit;
                        if (isUnitSystemDependent)
                        {
                            var materialUnit = TcComponentRegistry.Instance.GetRegisteredComponent<TiLocalizationManager>().GetUpdatedDocumentUnitSymbols();
                            if (materialUnit.UnitSystem == TeUnitSystem.Metric)
                            {
                                unitSystem = TeThicknessFilteringUnitSystem.Metric;
                            }

                            else if (materialUnit.UnitSystem == TeUnitSystem.US)
                            {
                                unitSystem = TeThicknessFilteringUnitSystem.ImperialSAE;
                            }
                        }

                        // The returned thickness may be the snapped closest value, so the catalog
                        // query below uses the corrected thickness, not the raw part thickness.
                        var thickness = GetThickness(materialInfo, materialName, unitSystem, out thicknessVerified);
                        var listOfMaterials = mMaterialProvider.GetRawMaterials(materialName)
                                                               .ByThickness(thickness)
                                                               .IncludeNonNeutral(isUseNonNeutralMaterial);
                        // The document units are fetched again here to keep only candidates of the
                        // same unit system.
                        if (isUnitSystemDependent)
                        {
                            var materialUnit = TcComponentRegistry.Instance.GetRegisteredComponent<TiLocalizationManager>().GetUpdatedDocumentUnitSymbols();
                            listOfMaterials = listOfMaterials.ByUnitSystem(materialUnit.UnitSystem);
                        }
                        var rawMaterials = listOfMaterials.ToList();
                        if (rawMaterials.Any())
                        {
                            rawMaterial = TcMaterialCreator.CreateRawMaterial(rawMaterials.First());
                        }
                    }
                }
            }
            catch (TcPersistenceException ex)
            {
                TcMessageUtility.LogMessageInEnglish(23384005, TeLoggingLevel.Error, ex, ex.Message);
                TcMessageUtility.ReportStatus(23384005, TeMessageType.Error, ex.Message);
            }

            // A verified name still counts as a thickness failure when no catalog entry matched.
            // For example, a valid name with a snapped thickness but no matching raw material
            // reports MaterialThicknessNotAvailable.
            if (rawMaterial == null)
            {
                thicknessVerified = false;
            }

            var materialState = GetRawMaterialState(materialVerified, thicknessVerified);

            return new TcResult<TsResultInfo, TcRawMaterial>(new TsResultInfo(TeCADErrorType.Material, materialState), rawMaterial);
        }

        /// <summary>
        /// Returns null when TcMaterialCreator yields no external material or no material info. A
        /// zero rawMaterialId is replaced by the found material's id, while a nonzero id is kept as
        /// passed.
        /// </summary>
        public TcRawMaterial BuildRawMaterial(long rawMaterialId, string materialName, double partThickness, bool isUseNonNeutralMaterial)
        {
            TiRawMaterialInfo material;
            var externalMaterial = TcMaterialCreator.CreateMaterial(rawMaterialId, materialName, partThickness, isUseNonNeutralMaterial, out material, forThicknessChange: false);
            TcRawMaterial rawMaterial = null;
            if (externalMaterial != null)
            {
                if (rawMaterialId == 0 && material != null)
                {
                    rawMaterialId = material.Id;
                }

                if (material != null)
                {
                   rawMaterial = new TcRawMaterial(rawMaterialId, material.RawMaterialName, partThickness, externalMaterial);
                }
            }
            return rawMaterial;
        }

        /// <summary>
        /// Passes id 0 and forThicknessChange true, so the id always comes from the material found.
        /// </summary>
        public TcRawMaterial BuildRawMaterial(string materialName, double partThickness, bool isUseNonNeutralMaterial = false)
        {
            TiRawMaterialInfo material;
            var externalMaterial = TcMaterialCreator.CreateMaterial(0, materialName, partThickness, isUseNonNeutralMaterial, out material, forThicknessChange: true);
            TcRawMaterial rawMaterial = null;
            if (externalMaterial != null && material != null)
            {
                rawMaterial = new TcRawMaterial(material.Id, material.RawMaterialName, partThickness, externalMaterial); //Since here we are getting the material with the thickness, no need to check thickness here.
            }
            return rawMaterial;
        }

        /// <summary>
        /// Differs from the overload above only in passing forThicknessChange false and requiring
        /// isUseNonNeutralMaterial explicitly.
        /// </summary>
        public TcRawMaterial BuildRawMaterialForThicknessChange(string materialName, double partThickness, bool isUseNonNeutralMaterial)
        {
            TiRawMaterialInfo material;
            var externalMaterial = TcMaterialCreator.CreateMaterial(0, materialName, partThickness, isUseNonNeutralMaterial, out material, forThicknessChange: false);
            TcRawMaterial rawMaterial = null;
            if (externalMaterial != null && material != null)
            {
                rawMaterial = new TcRawMaterial(material.Id, material.RawMaterialName, partThickness, externalMaterial); //Since here we are getting the material with the thickness, no need to check thickness here.
            }
            return rawMaterial;
        }

        /// <summary>
        /// Returns the part thickness unchanged when it verifies for the material and unit system.
        /// Otherwise it tries to snap to the closest allowed thickness: on success that value is
        /// returned with thicknessVerified true, and on failure the original thickness is returned
        /// with thicknessVerified false.
        /// </summary>
        private static double GetThickness(TsMaterilaInfo materilaInfo, string materialName, TeThicknessFilteringUnitSystem unitSystem, out bool thicknessVerified)
        {
            var verifiedThickness = materilaInfo.PartThickness;
            var thicknessVerifier = new TcThicknessVerifier(materialName, unitSystem);
            var partThickness = new TcLength(materilaInfo.PartThickness);
            thicknessVerified = thicknessVerifier.Verify(partThickness);
            if (!thicknessVerified)
            {
                // The mismatch message is skipped for an empty material name or a zero thickness,
                // so a part of thickness 0 goes straight to the closest-thickness search without
                // it.
                if (!string.IsNullOrEmpty(materialName) && TcAccuracy.CompareLengths(0d, verifiedThickness) != 0)
                {
                    TcMessageUtility.ReportStatus(23311103, TeMessageType.Info, partThickness.ConvertToUserUnit(), materialName);
                    TcMessageUtility.LogMessageInEnglish(23311103, TeLoggingLevel.Info, partThickness.ConvertToUserUnit(), materialName);
                }

                var closestThickness = 0d;
                // closestThickness starts at 0 and is overwritten only on success.
                if (TryAndGetClosestThickness(materilaInfo.PartThickness, thicknessVerifier, ref closestThickness))
                {
                    partThickness = new TcLength(closestThickness);
                    TcMessageUtility.ReportStatus(23311104, TeMessageType.Info, partThickness.ConvertToUserUnit(), partThickness.ConvertToUserUnit());
                    TcMessageUtility.LogMessageInEnglish(23311104, TeLoggingLevel.Info, partThickness.ConvertToUserUnit(), partThickness.ConvertToUserUnit());
                    verifiedThickness = closestThickness;
                    thicknessVerified = true;
                }
            }
            else
            {
                TcMessageUtility.ReportStatus(23311105, TeMessageType.Info, partThickness.ConvertToUserUnit(), partThickness.ConvertToUserUnit());
                TcMessageUtility.LogMessageInEnglish(23311105, TeLoggingLevel.Info, partThickness.ConvertToUserUnit(), partThickness.ConvertToUserUnit());
            }
            return verifiedThickness;
        }

        /// <summary>
        /// The tolerance comes from the AutoAssignTolerance setting. A helper result that does not
        /// compare greater than zero is rejected, leaving closestThickness untouched and returning
        /// false.
        /// </summary>
        private static bool TryAndGetClosestThickness(double currentPartThickness, TcThicknessVerifier thicknessVerifier, ref double closestThickness)
        {
            var hasClosestThickness = false;
            var tolerance = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<double>("SheetMetal.Design.AutoAssignTolerance");
            var validThickness = TcRawMaterialBuilderHelper.GetClosestThickness(thicknessVerifier.ThicknessList, currentPartThickness, tolerance);
            if (TcAccuracy.CompareLengths(validThickness, 0d) == 1)
            {
                closestThickness = validThickness;
                hasClosestThickness = true;
            }
            return hasClosestThickness;
        }

        /// <summary>
        /// A given name is returned as-is and is verified only if it exists in the database. The
        /// external name serves only the message and falls back to the given name when none is
        /// mapped. An empty name is replaced by the configured default when that resolves.
        /// </summary>
        private string GetMaterialName(TsMaterilaInfo materialInfo, out bool materialVerified)
        {
            var materialName = materialInfo.MaterialName;
            var materialVerifier = new TcMaterialVerifier();
            materialVerified = false;
            if (string.IsNullOrEmpty(materialName))
            {
               materialName = TryAndGetDefaultMaterialName(materialName, ref materialVerified);
            }
            else
            {
                if (materialVerifier.VerifyMaterialInDb(materialName))
                {
                    var externalMaterialName = materialVerifier.GetExternalMaterialName(materialName);
                    if (string.IsNullOrEmpty(externalMaterialName))
                    {
                        externalMaterialName = materialName;  
                    }
                    if (materialInfo.DisplayMaterialAssignedMsg)
                    {
                        TcMessageUtility.ReportStatus(23311102, TeMessageType.Info, externalMaterialName);
                        TcMessageUtility.LogMessageInEnglish(23311102, TeLoggingLevel.Info, externalMaterialName);
                    }
                    materialVerified = true;
                }
                else
                {
                    // An unknown name is reported but not logged, and materialVerified stays
                    // false.
                    TcMessageUtility.ReportStatus(23311100, TeMessageType.Info, materialName);
                }
            }
            return materialName;
        }

        /// <summary>
        /// Adopts the DefaultMaterial setting only if the provider returns at least one raw
        /// material for it, and then sets materialVerified. Otherwise the passed name comes back
        /// unchanged, and an empty or missing setting reports nothing.
        /// </summary>
        private string TryAndGetDefaultMaterialName(string materialName, ref bool materialVerified)
        {
            string defaultMaterialName;
            TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue("SheetMetal.Design.DefaultMaterial", out defaultMaterialName);
            if (!string.IsNullOrEmpty(defaultMaterialName))
            {
                var material = mMaterialProvider.GetRawMaterials(defaultMaterialName);
                if (material.Any())
                {
                    materialVerified = true;
                    materialName = defaultMaterialName;
                    TcMessageUtility.ReportStatus(23311098, TeMessageType.Info, defaultMaterialName);
                    TcMessageUtility.LogMessageInEnglish(23311098, TeLoggingLevel.Info, defaultMaterialName);
                }
                else if (!string.IsNullOrEmpty(defaultMaterialName))
                {
                    TcMessageUtility.ReportStatus(23311099, TeMessageType.Info, defaultMaterialName);
                    TcMessageUtility.LogMessageInEnglish(23311099, TeLoggingLevel.Info, defaultMaterialName);
                }
            }
            return materialName;
        }
    }

    /// <summary>
    /// Input to Build, where a non-empty RawMaterialName selects the direct lookup and otherwise
    /// MaterialName and PartThickness are verified.
    /// </summary>
    public struct TsMaterilaInfo
    {
        public string MaterialName { get; set; }

        /// <summary>
        /// A zero value suppresses the thickness-mismatch message in GetThickness but still goes
        /// through closest-thickness matching.
        /// </summary>
        public double PartThickness { get; set; }

        /// <summary>
        /// Controls only the message shown when MaterialName verifies in the database.
        /// </summary>
        public bool DisplayMaterialAssignedMsg { get; set; }

        public bool DisplayThicknessAssignedMsg { get; set; }

        public long RawMaterialId { get; set; }

        public string RawMaterialName {get; set; }
    }
}
