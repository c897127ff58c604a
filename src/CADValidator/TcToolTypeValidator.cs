/*
 * Checks tool assignments on a CAD part's sheet-metal bends. The unassigned-bend queries combine a
 * per-bend sheet-metal attribute check with a tool-type check, then collect or flag the failing
 * bends and log a warning. The static Gad variant instead rejects bends by their PROCESS_STATUS
 * attribute. Tool lookups by type name and tool heights come from the provider passed to the
 * constructor. They are used to drop invalid upper or lower tool type attributes and to test
 * whether the bends share one tool height.
 */
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.BoostDesign.CADValidator
{
    public class TcToolTypeValidator
    {
        /// <summary>
        /// Answers tool lookups by type name and tool height queries; IsValid and
        /// CheckIfToolHeightsAreEqual depend on it.
        /// </summary>
        private readonly TiBendTechnologyProvider mBendToolProvider;

        public TcToolTypeValidator(TiBendTechnologyProvider bendToolProvider)
        {
            mBendToolProvider = bendToolProvider;
        }

        /// <summary>
        /// Goes through the bends returned by VerifySheetMetalAttributesGad and collects those that
        /// ValidateToolTypesGad rejects, logging one warning for each.
        /// </summary>
        internal static IEnumerable<TcCADBendFeature> GetUnAssignedCadBendFeaturesGad(
            IEnumerable<TcCADBendFeature> cadBendFeatures)
        {
            var unAssignedCadBendFeatures = new List<TcCADBendFeature>();
            var bendFeatures = cadBendFeatures.VerifySheetMetalAttributesGad();
            foreach (var bendFeature in bendFeatures)
            {
                var isValid = ValidateToolTypesGad(bendFeature);
                if (!isValid)
                {
                    unAssignedCadBendFeatures.Add(bendFeature);
                    TcMessageUtility.LogMessageInEnglish(23311115, 
                        teLogLevel: TeLoggingLevel.Warn);
                }
            }

            return unAssignedCadBendFeatures;
        }
        
        /// <summary>
        /// A bend is rejected only when its PROCESS_STATUS value is exactly "CURRENT_PROCESS"
        /// (case-sensitive); a missing value or any other value passes.
        /// </summary>
        private static bool ValidateToolTypesGad(TcCADBendFeature cadBendFeature)
        {
            cadBendFeature.SheetMetalBend.SheetMetalBend.TryGetTextAttribute(
                "PROCESS_STATUS", out var processStatus);
            if (!string.IsNullOrEmpty(processStatus) && processStatus.Equals("CURRENT_PROCESS"))
                return false;
            return true;
        }

        internal IEnumerable<TcCADBendFeature> GetUnAssignedCadBendFeatures(TcCADPart cadPart)
        {
            var unAssignedCadBendFeatures = new List<TcCADBendFeature>();
            // Deleted bends are filtered out here. The query is deferred, so it runs again for the
            // Select below and for each ElementAt call.
            var cadBendFeaturesNotDeleted = cadPart.Bends.Where(bd => !bd.SheetMetalBend.SheetMetalBend.IsDeleted);
            var sheetMetalsBendFeatures = cadBendFeaturesNotDeleted.VerifySheetMetalAttributes();

            var toolFeatures = cadBendFeaturesNotDeleted.Select(ValidateToolTypes);
            // Zip pairs each bend's sheet-metal result with its tool result by position and ANDs
            // them. j tracks that position, so ElementAt(j) finds the matching bend; for example,
            // results [true, false, true] add the second non-deleted bend.
            var bendFeatures = sheetMetalsBendFeatures
                .Zip(toolFeatures, (x, y) => x && y);
            var j = 0;
            foreach (var bendFeature in bendFeatures)
            {
                if (!bendFeature)
                {
                    var feature = cadBendFeaturesNotDeleted.ElementAt(j);
                    unAssignedCadBendFeatures.Add(feature);
                    TcMessageUtility.LogMessageInEnglish(23311115, teLogLevel: TeLoggingLevel.Warn);
                }

                j++;
            }

            return unAssignedCadBendFeatures;
        }

        public bool IsLowerToolHeightConsistent(IEnumerable<TcCADBendFeature> bends)
        {
            return CheckIfToolHeightsAreEqual(bends, "LOWER_TOOL_TYPE");
        }

        public bool IsUpperToolHeightConsistent(IEnumerable<TcCADBendFeature> bends)
        {
            return CheckIfToolHeightsAreEqual(bends, "UPPER_TOOL_TYPE");
        }

        internal IEnumerable<bool> VerifyToolCategory(TcCADPart cadPart)
        {
            var sheetMetalCadBendFeatures =
                cadPart.Bends.Where(cadBendFeature => cadBendFeature.SheetMetalBend != null);
            var sheetMetalsBendFeatures =
                sheetMetalCadBendFeatures.VerifySheetMetalAttributes();

            var toolFeatures = sheetMetalCadBendFeatures.Select(ValidateToolTypes);
            var verifyBend = sheetMetalsBendFeatures
                .Zip(toolFeatures, (x, y) => x && y)
                .ToList();
            // The flags are built into a list first, so the check and the returned flags come from
            // one pass. A single warning is logged if any bend fails, and the flags stay in bend
            // order.
            if (!verifyBend.All(result => result))
                TcMessageUtility.LogMessageInEnglish(23311115, teLogLevel: TeLoggingLevel.Warn);

            return verifyBend;
        }

        /// <summary>
        /// A tool type is valid when the provider returns at least one tool for its name. An
        /// invalid non-empty name is removed from the bend's attributes. A null or empty name just
        /// returns false, as does any toolType other than upper or lower.
        /// </summary>
        internal bool VerifyToolTypeFor(TcCADBendFeature cadBendFeature, TeToolType toolType)
        {
            var isValidToolType = false;
            switch (toolType)
            {
                case TeToolType.UpperToolType:
                    isValidToolType = IsValid(cadBendFeature.UpperToolType);
                    if (!isValidToolType && !string.IsNullOrEmpty(cadBendFeature.UpperToolType))
                        cadBendFeature.SheetMetalBend.RemoveTextAttribute("UPPER_TOOL_TYPE");
                    break;

                case TeToolType.LowerToolType:
                    isValidToolType = IsValid(cadBendFeature.LowerToolType);
                    if (!isValidToolType && !string.IsNullOrEmpty(cadBendFeature.LowerToolType))
                        cadBendFeature.SheetMetalBend.RemoveTextAttribute("LOWER_TOOL_TYPE");
                    break;
            }

            return isValidToolType;
        }

        private bool CheckIfToolHeightsAreEqual(IEnumerable<TcCADBendFeature> bends, string mountingLocation)
        {
            var provider = mBendToolProvider;
            var toolHeights = new List<double>();
            foreach (var bendFeature in bends)
            {
                // Deleted bends, and bends with no tool type attribute for this mounting location,
                // add no height.
                if (bendFeature.SheetMetalBend.SheetMetalBend.IsDeleted)
                    continue;
                bendFeature.SheetMetalBend.GetTextAttribute(
                    mountingLocation, out var toolTypeName);
                var toolProperties = "LOWER_TOOL_TYPE" == mountingLocation
                    ? bendFeature.LowerBendToolProperties
                    : bendFeature.UpperBendToolProperties;

                if (string.IsNullOrEmpty(toolTypeName))
                    continue;
                // If the attribute names a different tool than the stored properties, or the
                // properties hold no name, the height comes from the provider by name. If the
                // provider returns null, the bend is skipped.
                if (string.IsNullOrEmpty(toolProperties.ToolTypeName) ||
                    !toolTypeName.Equals(toolProperties.ToolTypeName))
                {
                    var toolHeight = provider.GetToolHeightByToolType(toolTypeName);
                    if (toolHeight != null)
                        toolHeights.Add(toolHeight.ToMeter());
                    continue;
                }

                toolHeights.Add(toolProperties.ToolHeight.ToMeter());
            }

            // Each height is compared in meters with the first within TcAccuracy tolerance. With
            // no heights, All returns true without reading toolHeights[0], so an empty or fully
            // skipped input counts as consistent.
            return toolHeights.All(x => TcAccuracy.EqualLengths(x, toolHeights[0]));
        }

        private bool IsValid(string toolType)
        {
            var toolTypeList = mBendToolProvider.GetToolsByToolTypename(toolType);
            var toolTypeExists = toolTypeList.Any();
            return toolTypeExists;
        }
        
        private bool ValidateToolTypes(TcCADBendFeature cadBendFeature)
        {
            cadBendFeature.SheetMetalBend.SheetMetalBend.TryGetTextAttribute(
                "PROCESS_STATUS", out var processStatus);
            return true;
        }
    }
}
