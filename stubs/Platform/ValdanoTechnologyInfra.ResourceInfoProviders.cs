// Replacement for the maker's platform (Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders): a small working replacement holding only the members the add-in calls.
// The bend technology provider answers from the tool library replacement (Common.ServiceFacadeUtilityInterface.ToolLibrary),
// limited to the design tool list named by ToolListFilterName when one is given.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.ServiceFacadeUtility;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.UnitLibrary;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders
{
    public interface TiBendTechnologyProvider
    {
        string ToolListFilterName { get; }
        IEnumerable<string> BendingMethods(double includedAngle);
        IEnumerable<TiLightWeightBendTool> GetToolsByToolTypename(string toolTypeName);
        IEnumerable<TiLightWeightBendTool> GetToolByNameFromCache(string toolName);
        IEnumerable<TiLightWeightBendTool> GetUpperToolTypes(string toolTypeOrCategory);
        IEnumerable<TiLightWeightBendTool> GetLowerToolTypes(string toolTypeOrCategory);
        IEnumerable<TiLightWeightBendTool> GetUpperToolWithoutRespectToToolList(string toolName);
        IEnumerable<TiLightWeightBendTool> GetLowerToolWithoutRespectToToolList(string toolName);
        IEnumerable<TiLightWeightBendTool> GetUpperToolsByToolCategoryName(string categoryName);
        IEnumerable<TiLightWeightBendTool> GetLowerToolsByToolCategoryName(string categoryName);
        IEnumerable<TiLightWeightBendTool> GetUpperToolsByRadius(TcLengthQuantity radius);
        IEnumerable<TiLightWeightBendTool> GetLowerToolsByDieWidth(TcLengthQuantity dieWidth);
        TiLightWeightBendTool GetNextBestJoggleTool(TcLengthQuantity height, bool isHigher);
        string GetToolCategoryByToolTypeName(string toolTypeName);
        TcLengthQuantity GetToolRadiusByToolType(string toolTypeName);
        TcLengthQuantity GetToolWidthByToolType(string toolTypeName);
        TcLengthQuantity GetToolHeightByToolType(string toolTypeName);
        TcLengthQuantity GetToolGrooveRadius(string toolTypeName);
        TcLengthQuantity GetToolGrooveWidth(string toolTypeName);
        TcAngleQuantity GetDieAngleByToolType(string toolTypeName);
        TiLength GetDieWidthByToolType(string toolTypeName);
        TiLength GetPunchToolRadiusByToolType(string toolTypeName);
        TiLength GetJoggleHeight(string toolTypeName);

        IEnumerable<TiLightWeightBendTool> GetToolTypes(TeToolType toolType, string bendingMethod, string bendingType, double innerRadius,
            double joggleHeight, double includedAngle, string materialName, double thickness, double tensileStrength, double bendLength,
            double flangeLength, bool considerInnerContours, bool enableToolFiltering, double lengthOfBendZone);

        IEnumerable<TiLightWeightBendTool> GetUnfilteredToolTypes(bool isUpper, string bendingMethod, string bendingType);

        TsToolsData GetToolsData(string bendingMethod, string bendingType, double innerRadius, double joggleHeight, double includedAngle,
            string materialName, double thickness, double tensileStrength, double bendLength, double flangeLength, bool considerInnerContours,
            bool enableToolFiltering, double lengthOfBendZone);
    }

    public struct TsToolsData
    {
        public IEnumerable<string> UpperToolTypes { get; set; }
        public IEnumerable<string> LowerToolTypes { get; set; }
        public IEnumerable<string> UpperToolCategories { get; set; }
        public IEnumerable<string> LowerToolCategories { get; set; }
    }

    public class TcBendTechnologyProvider : TiBendTechnologyProvider
    {
        private readonly TcToolUtilityFacade mFacade = new TcToolUtilityFacade();

        public TcBendTechnologyProvider(string toolListFilterName) => ToolListFilterName = toolListFilterName;

        public string ToolListFilterName { get; }

        private IEnumerable<TiLightWeightBendTool> AllTools => mFacade.GetLightWeightBendTools();

        private IEnumerable<TiLightWeightBendTool> ListTools =>
            string.IsNullOrEmpty(ToolListFilterName) ? AllTools : mFacade.GetLightWeightBendToolsByToolList(ToolListFilterName);

        private static bool IsUpper(TiLightWeightBendTool tool) => tool is TiLightWeightBendToolUpper;
        private static bool IsLower(TiLightWeightBendTool tool) => !IsUpper(tool);
        private TiLightWeightBendTool Find(string name) => AllTools.FirstOrDefault(t => t.Name == name);
        private static bool Same(TcLengthQuantity a, TcLengthQuantity b) => a != null && b != null && Math.Abs(a.ToMeter() - b.ToMeter()) < 1e-9;

        public IEnumerable<string> BendingMethods(double includedAngle) =>
            ListTools.Where(t => t is TiLightWeightBendToolLower lower && (lower.ToolAngle == null || lower.ToolAngle.ToRadian() <= Math.PI - includedAngle + 1e-9))
                .Select(t => t.DefaultBendMethod.Name).Distinct().ToList();

        public IEnumerable<TiLightWeightBendTool> GetToolsByToolTypename(string toolTypeName) => ListTools.Where(t => t.Name == toolTypeName).ToList();
        public IEnumerable<TiLightWeightBendTool> GetToolByNameFromCache(string toolName) => AllTools.Where(t => t.Name == toolName).ToList();
        public IEnumerable<TiLightWeightBendTool> GetUpperToolTypes(string name) => ListTools.Where(t => IsUpper(t) && (t.Name == name || t.ToolCategory.Name == name)).ToList();
        public IEnumerable<TiLightWeightBendTool> GetLowerToolTypes(string name) => ListTools.Where(t => IsLower(t) && (t.Name == name || t.ToolCategory.Name == name)).ToList();
        public IEnumerable<TiLightWeightBendTool> GetUpperToolWithoutRespectToToolList(string toolName) => AllTools.Where(t => IsUpper(t) && t.Name == toolName).ToList();
        public IEnumerable<TiLightWeightBendTool> GetLowerToolWithoutRespectToToolList(string toolName) => AllTools.Where(t => IsLower(t) && t.Name == toolName).ToList();
        public IEnumerable<TiLightWeightBendTool> GetUpperToolsByToolCategoryName(string categoryName) => ListTools.Where(t => IsUpper(t) && t.ToolCategory.Name == categoryName).ToList();
        public IEnumerable<TiLightWeightBendTool> GetLowerToolsByToolCategoryName(string categoryName) => ListTools.Where(t => IsLower(t) && t.ToolCategory.Name == categoryName).ToList();
        public IEnumerable<TiLightWeightBendTool> GetUpperToolsByRadius(TcLengthQuantity radius) => ListTools.OfType<TiLightWeightBendToolUpper>().Where(t => Same(t.ToolRadius, radius)).ToList();
        public IEnumerable<TiLightWeightBendTool> GetLowerToolsByDieWidth(TcLengthQuantity dieWidth) => ListTools.OfType<TiLightWeightBendToolLower>().Where(t => Same(t.ToolWidth, dieWidth)).ToList();

        public TiLightWeightBendTool GetNextBestJoggleTool(TcLengthQuantity height, bool isHigher)
        {
            var candidates = ListTools.OfType<TiLightWeightBendToolZBend>().Where(t => t.HeightFinishedZ != null && height != null).ToList();
            var ordered = isHigher
                ? candidates.Where(t => t.HeightFinishedZ.ToMeter() >= height.ToMeter()).OrderBy(t => t.HeightFinishedZ.ToMeter())
                : candidates.OrderBy(t => Math.Abs(t.HeightFinishedZ.ToMeter() - height.ToMeter()));
            return ordered.FirstOrDefault();
        }

        public string GetToolCategoryByToolTypeName(string toolTypeName) => Find(toolTypeName)?.ToolCategory.Name;
        public TcLengthQuantity GetToolRadiusByToolType(string toolTypeName) => (Find(toolTypeName) as TiLightWeightBendToolUpper)?.ToolRadius ?? new TcLengthQuantity(0);
        public TcLengthQuantity GetToolWidthByToolType(string toolTypeName) => (Find(toolTypeName) as TiLightWeightBendToolLower)?.ToolWidth ?? (Find(toolTypeName) as TiLightWeightBendToolZBend)?.DieWidth ?? new TcLengthQuantity(0);
        public TcLengthQuantity GetToolHeightByToolType(string toolTypeName) => (Find(toolTypeName) as TiLightWeightBendToolZBend)?.HeightFinishedZ;
        public TcLengthQuantity GetToolGrooveRadius(string toolTypeName) => (Find(toolTypeName) as TiLightWeightBendToolLower)?.GrooveRadius ?? new TcLengthQuantity(0);
        public TcLengthQuantity GetToolGrooveWidth(string toolTypeName) => (Find(toolTypeName) as TiLightWeightBendToolLower)?.GrooveWidth ?? new TcLengthQuantity(0);
        public TcAngleQuantity GetDieAngleByToolType(string toolTypeName) => (Find(toolTypeName) as TiLightWeightBendToolLower)?.ToolAngle ?? new TcAngleQuantity(0);
        public TiLength GetDieWidthByToolType(string toolTypeName) => (Find(toolTypeName) as TiLightWeightBendToolLower)?.ToolWidth;
        public TiLength GetPunchToolRadiusByToolType(string toolTypeName) => (Find(toolTypeName) as TiLightWeightBendToolUpper)?.ToolRadius;
        public TiLength GetJoggleHeight(string toolTypeName) => (Find(toolTypeName) as TiLightWeightBendToolZBend)?.HeightFinishedZ;

        public IEnumerable<TiLightWeightBendTool> GetUnfilteredToolTypes(bool isUpper, string bendingMethod, string bendingType) =>
            AllTools.Where(t => IsUpper(t) == isUpper && MatchesMethod(t, bendingMethod)).ToList();

        public IEnumerable<TiLightWeightBendTool> GetToolTypes(TeToolType toolType, string bendingMethod, string bendingType, double innerRadius,
            double joggleHeight, double includedAngle, string materialName, double thickness, double tensileStrength, double bendLength,
            double flangeLength, bool considerInnerContours, bool enableToolFiltering, double lengthOfBendZone)
        {
            bool upper = toolType == TeToolType.Upper || toolType == TeToolType.UPPER || toolType == TeToolType.UpperToolType || toolType == TeToolType.UPPERCATEGORY;
            var tools = ListTools.Where(t => IsUpper(t) == upper && MatchesMethod(t, bendingMethod));
            if (enableToolFiltering)
            {
                tools = tools.Where(t => Fits(t, innerRadius, joggleHeight, includedAngle, flangeLength));
            }

            return tools.ToList();
        }

        public TsToolsData GetToolsData(string bendingMethod, string bendingType, double innerRadius, double joggleHeight, double includedAngle,
            string materialName, double thickness, double tensileStrength, double bendLength, double flangeLength, bool considerInnerContours,
            bool enableToolFiltering, double lengthOfBendZone)
        {
            var upper = GetToolTypes(TeToolType.Upper, bendingMethod, bendingType, innerRadius, joggleHeight, includedAngle, materialName, thickness,
                tensileStrength, bendLength, flangeLength, considerInnerContours, enableToolFiltering, lengthOfBendZone).ToList();
            var lower = GetToolTypes(TeToolType.Lower, bendingMethod, bendingType, innerRadius, joggleHeight, includedAngle, materialName, thickness,
                tensileStrength, bendLength, flangeLength, considerInnerContours, enableToolFiltering, lengthOfBendZone).ToList();
            return new TsToolsData
            {
                UpperToolTypes = upper.Select(t => t.Name).ToList(),
                LowerToolTypes = lower.Select(t => t.Name).ToList(),
                UpperToolCategories = upper.Select(t => t.ToolCategory.Name).Distinct().ToList(),
                LowerToolCategories = lower.Select(t => t.ToolCategory.Name).Distinct().ToList()
            };
        }

        private static bool MatchesMethod(TiLightWeightBendTool tool, string bendingMethod) =>
            string.IsNullOrEmpty(bendingMethod) || string.Equals(tool.DefaultBendMethod.Name, bendingMethod, StringComparison.OrdinalIgnoreCase);

        // A die fits when its opening can take the flange (half the die width not longer than the flange) and its angle
        // is not wider than the opening angle; a Z tool fits when its finished height equals the joggle height.
        private static bool Fits(TiLightWeightBendTool tool, double innerRadius, double joggleHeight, double includedAngle, double flangeLength)
        {
            switch (tool)
            {
                case TiLightWeightBendToolZBend z:
                    return z.HeightFinishedZ != null && Math.Abs(z.HeightFinishedZ.ToMeter() - joggleHeight) < 1e-9;
                case TiLightWeightBendToolLower lower:
                    return (flangeLength <= 0 || lower.ToolWidth.ToMeter() / 2 <= flangeLength)
                        && (lower.ToolAngle.ToRadian() <= 0 || lower.ToolAngle.ToRadian() <= Math.PI - includedAngle + 1e-9);
                case TiLightWeightBendToolUpper upper:
                    return upper.ToolRadius.ToMeter() <= innerRadius + 1e-9;
                default:
                    return true;
            }
        }
    }

    public class TcMaterialProviderFactory : TiMaterialProviderFactory
    {
        public TiMaterialProvider GetMaterialProvider() => new TcMaterialProvider(new TcMaterialUtilityFacade());
    }

    public class TcMaterialProvider : TiMaterialProvider
    {
        private readonly TiMaterialUtilityFacade mFacade;

        public TcMaterialProvider(TiMaterialUtilityFacade facade) => mFacade = facade;

        public IEnumerable<string> GetMaterialNames() => mFacade.AllMaterials().Select(m => m.Name).ToList();
        public IEnumerable<string> GetMaterialExternalNames() => mFacade.AllMaterials().Select(m => m.ExternalName).ToList();
        public string GetMaterialExternalName(string materialName) => mFacade.GetMaterial(materialName)?.ExternalName;
        public string GetMatDINNotation(string materialName) => mFacade.GetMaterial(materialName)?.MatDin;
        public TiMaterialInfo GetMaterialByName(string materialName) => mFacade.GetMaterial(materialName);
        public IEnumerable<TiRawMaterialInfo> GetRawMaterials() => mFacade.AllRawMaterials();
        public IEnumerable<TiRawMaterialInfo> GetRawMaterials(string materialName) => mFacade.GetRawMaterials(materialName);
        public TiRawMaterialInfo GetRawMaterialById(long id) => mFacade.AllRawMaterials().FirstOrDefault(r => r.Id == id);
        public TiRawMaterialInfo GetRawMaterialByName(string rawMaterialName) => mFacade.AllRawMaterials().FirstOrDefault(r => r.RawMaterialName == rawMaterialName);
        public TiRawMaterialInfo GetRawMaterialByRawMaterialName(string rawMaterialName) => GetRawMaterialByName(rawMaterialName);
        public IEnumerable<double> GetMaterialThickness(string materialName) => GetRawMaterials(materialName).Select(r => r.Thickness.ToMeter()).ToList();
        public IEnumerable<double> GetMaterialThickness(string materialName, bool useFilter) =>
            GetRawMaterials(materialName).Where(r => !useFilter || r.IsBendMaterial).Select(r => r.Thickness.ToMeter()).ToList();
        public IEnumerable<double> GetFilteredMaterialThickness(string materialName, TeUnitSystem unitSystem) =>
            GetRawMaterials(materialName).ByUnitSystem(unitSystem).Select(r => r.Thickness.ToMeter()).ToList();
    }

    public static class TcRIPServiceLocator
    {
        public static T GetRIPService<T>() where T : class => typeof(T) == typeof(TiBendTechnologyProvider) ? new TcBendTechnologyProvider(null) as T : null;
    }

    public interface TiSpaceClaimOptionsUpdater
    {
        void SetBendTable(string materialName, TcComponent component);
        void UpdateDefaultBendTooling(double dieWidth, double bendRadius);
        void UpdateDefaultJoggleHeight(double joggleHeight);
    }

    // Keeps the sheet-metal defaults the add-in pushes to the CAD host's options.
    public class TcSpaceClaimOptionsUpdater : TiSpaceClaimOptionsUpdater
    {
        public Dictionary<TcComponent, string> BendTables { get; } = new Dictionary<TcComponent, string>();
        public double DefaultDieWidth { get; private set; }
        public double DefaultBendRadius { get; private set; }
        public double DefaultJoggleHeight { get; private set; }

        public void SetBendTable(string materialName, TcComponent component)
        {
            if (component != null)
            {
                BendTables[component] = materialName;
            }
        }

        public void UpdateDefaultBendTooling(double dieWidth, double bendRadius)
        {
            DefaultDieWidth = dieWidth;
            DefaultBendRadius = bendRadius;
        }

        public void UpdateDefaultJoggleHeight(double joggleHeight) => DefaultJoggleHeight = joggleHeight;
    }

    // Punch and form tools from the cut library replacement.
    public class TcCutTechnologyProvider
    {
        private readonly TiCutToolUtilityFacade mFacade = new TcCutToolUtilityFacade();

        public IEnumerable<TiPunch3DForm> GetPunch3DFormTools() => mFacade.AllPunch3DForms();
        public IEnumerable<TiPunchTool> GetAllPunch3DFormTools() => mFacade.AllPunch3DForms().Select(f => f.PunchTool).Where(t => t != null).ToList();
        public IEnumerable<TiPunch3DForm> GetPunch3DFormToolsByFormType(TePunch3DFormType formType) => mFacade.AllPunch3DForms().Where(f => f.Punch3DFormType == formType).ToList();

        public TiPunch3DForm GetPunch3DFormTool(string profile) =>
            mFacade.AllPunch3DForms().FirstOrDefault(f => string.Equals(f.Name, profile, StringComparison.OrdinalIgnoreCase) || string.Equals(f.DisplayName, profile, StringComparison.OrdinalIgnoreCase));

        public TiPunch3DForm GetPunch3DFormToolUsingToolId(string toolId) => mFacade.AllPunch3DForms().FirstOrDefault(f => f.Id.ToString() == toolId);
    }

    // Air bending press force F = 1.42 * Rm * s^2 * L / W (Rm in N/mm^2, lengths in mm), returned in kN.
    // W is the die width of the bend's lower tool, or 8 * s (the usual die opening) when the tool has none.
    public static class TcPressForceCalculator
    {
        public static double CalculatePressForce(TcMaterial material, TcCADFeature feature)
        {
            if (!(feature is TcCADBendFeature bend) || material == null || bend.Length == null)
            {
                return 0.0;
            }

            double s = (material.Thickness?.Value ?? 0) * 1000, length = bend.Length.Value * 1000;
            double width = new TcBendTechnologyProvider(null).GetToolWidthByToolType(bend.LowerToolType).ToMeter() * 1000;
            width = width > 0 ? width : 8 * s;
            return width > 0 ? 1.42 * material.TensileStrengthMax * s * s * length / width / 1000.0 : 0.0;
        }
    }
}
