/*
 * Builds TcMaterial and TcRawMaterial objects from material-library records fetched through a
 * provider from TcMaterialProviderFactory, converting stresses to N/mm² and specific weight to
 * g/cm³. The thickness-aware CreateMaterial fetches raw materials by name, narrows them by id and
 * optionally by the document's unit system, then picks one whose thickness matches, preferring
 * neutral entries when several match. The public lookup helpers catch
 * TcServiceFacadeUtilityException, log and report it, and return null or false instead of
 * throwing. Calls share no state; each method obtains its own provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.Common.Infrastructure.Logging;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    /// <summary>
    /// Toolbelt for material creation.
    /// </summary>
    public static class TcMaterialCreator
    {
        /// <summary>
        /// Create the material with the given database ID and material name.
        /// If nonneutral Material is visible, user can select the nonneutral Material.
        /// Else object will considered as neutral.
        /// If no material was found in database, null is returned.
        /// </summary>
        /// <param name="rawMaterialId">The ID of raw material in AGM Material library.</param>
        /// <param name="materialName">The material name.</param>
        /// <param name="thickness">The material thickness.</param>
        /// <param name="isUseNonNeutralMaterial">if material is nonneutral then user can select the nonneutral material "true".</param>
        /// <param name="rawMatDbInfo">Full material information from the database.</param>
        /// <param name="forThicknessChange">if true, only raw materials matching the current unit system are considered. Note: Default value is true</param>
        /// <returns>A technology material.</returns>
        public static TcMaterial CreateMaterial(long rawMaterialId, string materialName, double thickness, bool isUseNonNeutralMaterial, out TiRawMaterialInfo rawMatDbInfo, bool forThicknessChange = true)
        {
            // The filtered sequence can be a lazy Where over a list, so the Any, FirstOrDefault
            // and thickness selection below each re-run the unit-system filter over that list.
            var filteredRawMaterials = GetFilteredRawMaterialInfos(materialName, rawMaterialId, forThicknessChange);
            var rawMaterialInfo = GetRawMaterialInfo(filteredRawMaterials, thickness, isUseNonNeutralMaterial);

            // An empty set covers both "nothing matched name, id or unit system" and a provider
            // exception that the helper swallowed; both give a null result and a null out value.
            if (filteredRawMaterials.Any())
            {
                // Falls back to the first filtered entry's material, so a material is still built
                // when no raw material matches the thickness or the neutral rule rejected all
                // matches.
                TiMaterialInfo matInfo = filteredRawMaterials.FirstOrDefault().Material;
                if (rawMaterialInfo != null)
                {
                    matInfo = rawMaterialInfo.Material;
                }

                // The requested thickness is stored as given, not the selected raw material's
                // thickness; the two agree only within the 1e-7 tolerance used in
                // GetRawMaterialInfo.
                var result = new TcMaterial(
                    matInfo.Id,
                    matInfo.Name,
                    thickness,
                    matInfo.IsThicknessInInch,
                    matInfo.EModulus.ToNewtonPerSqareMilliMeter(),
                    matInfo.YieldPointStress.ToNewtonPerSqareMilliMeter(),
                    matInfo.TensileStrengthMax.ToNewtonPerSqareMilliMeter(),
                    matInfo.TensileStrengthMedium.ToNewtonPerSqareMilliMeter(),
                    matInfo.TensileStrengthMin.ToNewtonPerSqareMilliMeter(),
                    matInfo.MatSpecificWeight.ToGramPerCubicCentiMeter(),
                    matInfo.MatDin);
                // May be null even though a result is returned, which tells callers the material
                // exists but no raw material was selected for this thickness.
                rawMatDbInfo = rawMaterialInfo;

                return result;
            }

            rawMatDbInfo = null;

            return null;
        }

        /// <summary>
        /// Create the material with the given database material name.
        /// If no material was found in database, null is returned.
        /// </summary>
        /// <param name="materialName">The material name.</param>
        /// <returns>A technology material.</returns>
        public static TcMaterial CreateMaterial(string materialName)
        {
            // A fresh provider is created for every call; the same happens in every other lookup
            // here.
            TiMaterialProvider provider = new TcMaterialProviderFactory().GetMaterialProvider();
            try
            {
                TiMaterialInfo materialInfo = provider.GetMaterialByName(materialName);

                if (materialInfo != null)
                {
                    // Thickness is 0 because a lookup by material name carries no thickness.
                    return new TcMaterial(
                        materialInfo.Id,
                        materialInfo.Name,
                        0,
                        materialInfo.IsThicknessInInch,
                        materialInfo.EModulus.ToNewtonPerSqareMilliMeter(),
                        materialInfo.YieldPointStress.ToNewtonPerSqareMilliMeter(),
                        materialInfo.TensileStrengthMax.ToNewtonPerSqareMilliMeter(),
                        materialInfo.TensileStrengthMedium.ToNewtonPerSqareMilliMeter(),
                        materialInfo.TensileStrengthMin.ToNewtonPerSqareMilliMeter(),
                        materialInfo.MatSpecificWeight.ToGramPerCubicCentiMeter(),
                        materialInfo.MatDin);
                }
            }
            catch (TcServiceFacadeUtilityException e)
            {
                // After logging and reporting the material name and message, control falls through
                // to return null, the same value as for an unknown name.
                TcMessageUtility.LogMessageInEnglish(23310009, TeLoggingLevel.Error, e);
                TcMessageUtility.ReportStatus(23311144, TeMessageType.Error, materialName, e.Message);
            }

            return null;
        }

        /// <param name="materialInfo">The raw material info with the given database material name.</param>
        /// <returns>A technology material.</returns>
        public static TcMaterial CreateMaterial(TiMaterialInfo materialInfo)
        {
            // materialInfo must be non-null because it is dereferenced directly; thickness starts
            // at 0 and CreateRawMaterial overwrites it.
            return new TcMaterial(
                    materialInfo.Id,
                    materialInfo.Name,
                    0,
                    materialInfo.IsThicknessInInch,
                    materialInfo.EModulus.ToNewtonPerSqareMilliMeter(),
                    materialInfo.YieldPointStress.ToNewtonPerSqareMilliMeter(),
                    materialInfo.TensileStrengthMax.ToNewtonPerSqareMilliMeter(),
                    materialInfo.TensileStrengthMedium.ToNewtonPerSqareMilliMeter(),
                    materialInfo.TensileStrengthMin.ToNewtonPerSqareMilliMeter(),
                    materialInfo.MatSpecificWeight.ToGramPerCubicCentiMeter(),
                    materialInfo.MatDin);
        }

        /// <param name="rawMaterialInfo">The raw material info with the given database material name.</param>
        /// <returns>A technology material.</returns>
        public static TcRawMaterial CreateRawMaterial(TiRawMaterialInfo rawMaterialInfo)
        {
            // Replaces the zero thickness from CreateMaterial with the raw material's own
            // thickness in meters; the same meter value goes to the TcRawMaterial below.
            var tcMaterial = CreateMaterial(rawMaterialInfo.Material);
            tcMaterial.Thickness = new TcLength(rawMaterialInfo.Thickness.ToMeter());

            return new TcRawMaterial(
                rawMaterialInfo.Id,
                rawMaterialInfo.RawMaterialName,
                rawMaterialInfo.Thickness.ToMeter(),
                tcMaterial);
        }

        /// <summary>
        /// This method is replacement old method rawMat.IsNonNeutral from technology type. Now we should use TcMaterialProvider.GetRawMaterial
        /// </summary>
        /// <param name="materialName">Material name</param>
        /// <param name="thickness">Material thickness</param>
        /// <returns>Is material nonneutral or neutral</returns>
        public static bool IsNonNeutralMaterial(string materialName, double thickness)
        {
            // Stays false on a provider exception, so an error reads as "neutral".
            bool isNonNeutral = false;
            TiMaterialProvider provider = new TcMaterialProviderFactory().GetMaterialProvider();
            try
            {
                var rmProvider = provider.GetRawMaterials(materialName);
                List<TiRawMaterialInfo> filteredRawMaterial = rmProvider.ByThickness(thickness).ToList();

                // A single raw material at this thickness counts as neutral whatever its IsNeutral
                // flag says. With two entries at the same thickness, both not neutral, the result
                // is true; if either is neutral, it is false.
                if (filteredRawMaterial.Count > 1)
                {
                    isNonNeutral = !filteredRawMaterial.Any(rm => rm.IsNeutral);
                }
            }
            catch (TcServiceFacadeUtilityException e)
            {
                TcMessageUtility.LogMessageInEnglish(23310009, TeLoggingLevel.Error, e);
                TcMessageUtility.ReportStatus(23311144, TeMessageType.Error, materialName, e.Message);
            }

            return isNonNeutral;
        }

        /// <summary>
        /// Gets RawMaterialDetails
        /// </summary>
        /// <param name="materialName">material name</param>
        /// <param name="materialId">material id</param>
        /// <returns> raw material details</returns>
        public static TiRawMaterialInfo TryGetRawMaterialInfo(string materialName, long materialId)
        {
            TiMaterialProvider provider = new TcMaterialProviderFactory().GetMaterialProvider();
            TiRawMaterialInfo filteredRawMaterial = null;
            try
            {
                var rmProvider = provider.GetRawMaterials(materialName);
                // Null when no raw material of that name has this id, and also after a caught
                // exception.
                filteredRawMaterial = rmProvider.ById(materialId).FirstOrDefault();
            }
            catch (TcServiceFacadeUtilityException e)
            {
                TcMessageUtility.LogMessageInEnglish(23310009, TeLoggingLevel.Error, e);
                TcMessageUtility.ReportStatus(23311144, TeMessageType.Error, materialName, e.Message);
            }

            return filteredRawMaterial;
        }

        /// <summary>
        /// Gets RawMaterialDetails
        /// </summary>
        /// <param name="materialName">material name</param>
        /// <param name="thickness">material thickness</param>
        /// <returns> raw material details</returns>
        public static TiRawMaterialInfo TryGetRawMaterials(string materialName, double thickness)
        {
            TiMaterialProvider provider = new TcMaterialProviderFactory().GetMaterialProvider();
            TiRawMaterialInfo filteredRawMaterial = null;
            try
            {
                // Only TcServiceFacadeUtilityException is caught, so a failure while resolving the
                // localization manager or unit symbols propagates to the caller.
                TeUnitSystem unitSystem = TcComponentRegistry.Instance.GetRegisteredComponent<TiLocalizationManager>().GetUpdatedDocumentUnitSymbols().UnitSystem;
                var rmProvider = provider.GetRawMaterials(materialName);
                List<TiRawMaterialInfo> filteredRawMaterials = rmProvider
                    .ByThickness(thickness)
                    .ByUnitSystem(unitSystem)
                    .ToList();

                // With several matches only a neutral entry is accepted, and null results if none
                // is neutral; with one match it is returned whatever its flag, and with none the
                // result is null.
                filteredRawMaterial = filteredRawMaterials.Count > 1 ? filteredRawMaterials.FirstOrDefault(rm => rm.IsNeutral) : filteredRawMaterials.FirstOrDefault();
            }
            catch (TcServiceFacadeUtilityException e)
            {
                TcMessageUtility.LogMessageInEnglish(23310009, TeLoggingLevel.Error, e);
                TcMessageUtility.ReportStatus(23311144, TeMessageType.Error, materialName, e.Message);
            }

            return filteredRawMaterial;
        }

        /// <summary>
        /// Checks whether raw materials are defined for the given material
        /// </summary>
        /// <param name="materialName">material name</param>
        /// <returns>true if raw materials exist for the material</returns>
        public static bool IsMaterialDefined(string materialName)
        {
            bool isDefined = false;
            TiMaterialProvider provider = new TcMaterialProviderFactory().GetMaterialProvider();
            try
            {
                // Tests only that the name has some raw material, with no thickness or unit-system
                // filter.
                if (provider.GetRawMaterials(materialName).Any())
                {
                    isDefined = true;
                }
            }
            catch (TcServiceFacadeUtilityException e)
            {
                TcMessageUtility.LogMessageInEnglish(23310009, TeLoggingLevel.Error, e);
                TcMessageUtility.ReportStatus(23311144, TeMessageType.Error, materialName, e.Message);
            }

            return isDefined;
        }

        /// <summary>
        /// Returns the raw materials of materialName, restricted to rawMaterialId when it is
        /// positive, for example id 0 keeps every entry of that name; when isUnitSystemDependent is
        /// true, only entries whose ThicknessUnit equals the document's unit system are kept.
        /// </summary>
        private static IEnumerable<TiRawMaterialInfo> GetFilteredRawMaterialInfos(string materialName, long rawMaterialId, bool isUnitSystemDependent)
        {
            TiMaterialProvider provider = new TcMaterialProviderFactory().GetMaterialProvider();

            var filteredRawMaterial = new List<TiRawMaterialInfo>();

            try
            {
                // ToList forces the provider query to run inside the try, so its exceptions are
                // caught here and not later during enumeration.
                var allRawMaterials = provider.GetRawMaterials(materialName).ToList();

                // Filter material by Id
                filteredRawMaterial.AddRange(rawMaterialId > 0 ? allRawMaterials.Where(info => info.Id == rawMaterialId) : allRawMaterials);
            }
            catch (TcServiceFacadeUtilityException e)
            {
                TcMessageUtility.LogMessageInEnglish(23310009, TeLoggingLevel.Error, e);
                TcMessageUtility.ReportStatus(23311144, TeMessageType.Error, materialName, e.Message);
            }

            // The localization manager is consulted only when something is left to filter; an
            // empty list is returned as is.
            if (filteredRawMaterial.Any())
            {
                TiLocalizationManager localizationManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiLocalizationManager>();
                TeUnitSystem unitSystem = localizationManager.GetUpdatedDocumentUnitSymbols().UnitSystem;

                // The Where is deferred, so the captured unitSystem is applied each time the
                // caller enumerates the result.
                return !isUnitSystemDependent ? filteredRawMaterial : filteredRawMaterial.Where(info => info.ThicknessUnit == unitSystem);
            }

            return filteredRawMaterial;
        }

        /// <summary>
        /// Picks the raw material whose thickness matches; among several matches the first neutral
        /// one wins, and with no neutral one the first match is kept only if
        /// isUseNonNeutralMaterial is true, otherwise null.
        /// </summary>
        private static TiRawMaterialInfo GetRawMaterialInfo(IEnumerable<TiRawMaterialInfo> filteredRawMaterials, double thickness, bool isUseNonNeutralMaterial)
        {
            // Raw thicknesses are converted to meters, so the requested thickness must be in
            // meters. A 1.5 mm entry becomes 0.0015 and matches a request of 0.0015, while a
            // request of 0.00151 differs by 1e-5 and does not match.
            List<TiRawMaterialInfo> thicknessMatchedMaterials =
                filteredRawMaterials.Where(o => Math.Abs(o.Thickness.ToMeter() - thickness) < 1e-7).ToList();

            TiRawMaterialInfo rawMaterialInfo = null;

            if (thicknessMatchedMaterials.Any())
            {
                rawMaterialInfo = thicknessMatchedMaterials.FirstOrDefault();

                bool isMoreRawmaterialFound = thicknessMatchedMaterials.Count() > 1;

                if (isMoreRawmaterialFound)
                {
                    var neutralMat = thicknessMatchedMaterials.Where(rm => rm.IsNeutral);

                    // Example with two matches: one neutral gives that neutral entry; both
                    // non-neutral give the first match when isUseNonNeutralMaterial is true, and
                    // null when it is false.
                    if (neutralMat.Any())
                    {
                        rawMaterialInfo = neutralMat.FirstOrDefault();
                    }
                    else if (!isUseNonNeutralMaterial)
                    {
                        rawMaterialInfo = null;
                    }
                }
            }

            return rawMaterialInfo;
        }
    }
}
