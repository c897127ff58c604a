// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtility): a small working replacement holding only the members the add-in calls.
// The library facades: the servers behind them are not here, so they answer from the data files in Data/ (see TcLibraryData).
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CellLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.DesignToolList;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;

namespace Valdano.DradaRio.Common.ServiceFacadeUtility
{
    // Answers from the data files; names are matched without regard to case.
    public class TcMaterialUtilityFacade : TiMaterialUtilityFacade
    {
        private List<TcMaterialInfo> mMaterials;
        private List<TcRawMaterialInfo> mRawMaterials;

        public IEnumerable<TiMaterialInfo> AllMaterials() => Materials;

        public IEnumerable<TiRawMaterialInfo> AllRawMaterials() => RawMaterials;

        public TiMaterialInfo GetMaterial(string materialName) =>
            Materials.FirstOrDefault(m => string.Equals(m.Name, materialName, StringComparison.OrdinalIgnoreCase));

        // A material is asked for by its name or by the external name the panel offers.
        public IEnumerable<TiRawMaterialInfo> GetRawMaterials(string materialName) =>
            RawMaterials.Where(r => string.Equals(r.Material.Name, materialName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(r.Material.ExternalName, materialName, StringComparison.OrdinalIgnoreCase)).ToList();

        public IEnumerable<TiRawMaterialInfo> GetBendRawMaterials(string materialName) =>
            GetRawMaterials(materialName).Where(r => r.IsBendMaterial).ToList();

        public IDictionary<string, string> AllExternalMaterialNameMap() => Materials.ToDictionary(m => m.Name, m => m.ExternalName);

        private List<TcMaterialInfo> Materials => mMaterials ?? (mMaterials = TcLibraryData.Read("Materials.csv").Select(r => new TcMaterialInfo
        {
            Id = r.Integer("Id"),
            Name = r.Text("Name"),
            ExternalName = r.Text("ExternalName"),
            MatDin = r.Text("Din"),
            IsThicknessInInch = r.Flag("ThicknessInInch"),
            EModulus = TcStressQuantity.FromNewtonPerSqareMilliMeter(r.Number("EModulus")),
            YieldPointStress = TcStressQuantity.FromNewtonPerSqareMilliMeter(r.Number("YieldPoint")),
            TensileStrengthMin = TcStressQuantity.FromNewtonPerSqareMilliMeter(r.Number("TensileMin")),
            TensileStrengthMedium = TcStressQuantity.FromNewtonPerSqareMilliMeter(r.Number("TensileMedium")),
            TensileStrengthMax = TcStressQuantity.FromNewtonPerSqareMilliMeter(r.Number("TensileMax")),
            MatSpecificWeight = TcDensityQuantity.FromGramPerCubicCentiMeter(r.Number("Density")),
        }).ToList());

        private List<TcRawMaterialInfo> RawMaterials => mRawMaterials ?? (mRawMaterials = TcLibraryData.Read("RawMaterials.csv").Select(r => new TcRawMaterialInfo
        {
            Id = r.Integer("Id"),
            RawMaterialName = r.Text("Name"),
            Material = GetMaterial(r.Text("Material")),
            Thickness = TcLengthQuantity.FromMilliMeter(r.Number("Thickness")),
            ThicknessUnit = r.Enum<TeUnitSystem>("Unit"),
            IsNeutral = r.Flag("IsNeutral"),
            IsBendMaterial = r.Flag("IsBend"),
            PreferredLowerToolGroups = r.Text("PreferredLowerToolGroups").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList(),
            PreferredUpperToolGroups = r.Text("PreferredUpperToolGroups").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList(),
        }).Where(r => r.Material != null).ToList());
    }

    // Answers the tool and bend library lookups from the data files.
    public class TcToolUtilityFacade : TiToolUtilityFacade, TiBendUtilityFacade
    {
        private List<TcLightWeightBendTool> mTools;
        public IEnumerable<TiLightWeightBendTool> GetLightWeightBendTools() => Tools;

        public IEnumerable<TiLightWeightBendTool> GetLightWeightBendToolsByToolList(string toolListName)
        {
            var list = TcDesignToolLists.All.FirstOrDefault(l => string.Equals(l.Name, toolListName, StringComparison.OrdinalIgnoreCase));
            return list == null ? Enumerable.Empty<TiLightWeightBendTool>() : Tools.Where(t => list.ToolNames.Contains(t.Name)).ToList();
        }

        public TiLightWeightBendTool GetLightWeightBendTool(string toolName) => Tools.FirstOrDefault(t => t.Name == toolName);

        public IEnumerable<T> BendInfo<T>() => TcDesignToolLists.All.OfType<T>().ToList();

        private List<TcLightWeightBendTool> Tools => mTools ?? (mTools = TcLibraryData.Read("BendTools.csv").Select(CreateTool).ToList());

        private static TcLightWeightBendTool CreateTool(TsDataRow row)
        {
            string kind = row.Text("Kind");
            TcLightWeightBendTool tool = kind == "Radius" ? new TcRadiusBendTool() : kind == "Lower" ? new TcLowerBendTool()
                : kind == "ZBend" ? (TcLightWeightBendTool)new TcZBendTool() : new TcUpperBendTool();
            tool.Name = row.Text("Name");
            tool.Kind = kind;
            tool.BendDescription = new TcBendDescription(row.Enum<TeBendDescription>("Description"));
            tool.DefaultBendMethod = new TcNamedItem(row.Text("BendMethod"));
            tool.ToolCategory = new TcNamedItem(row.Text("Category"));
            tool.BendToolPosition = new TcNamedItem(row.Text("Position"));
            tool.Angle = TcAngleQuantity.FromDegree(row.Number("Angle"));
            tool.ToolRadius = TcLengthQuantity.FromMilliMeter(row.Number("Radius"));
            tool.ToolWidth = TcLengthQuantity.FromMilliMeter(row.Number("Width"));
            tool.HeightFinishedZ = TcLengthQuantity.FromMilliMeter(row.Number("HeightZ"));
            tool.WorkingHeight = TcLengthQuantity.FromMilliMeter(row.Number("WorkingHeight"));
            tool.GrooveRadius = TcLengthQuantity.FromMilliMeter(row.Number("GrooveRadius"));
            tool.GrooveWidth = TcLengthQuantity.FromMilliMeter(row.Number("GrooveWidth"));
            return tool;
        }
    }

    // Answers the cut and punch library lookups from the data files.
    public class TcCutToolUtilityFacade : TiCutToolUtilityFacade
    {
        private List<TcCutTool> mTools;
        private List<TiPunch3DForm> mForms;

        public IEnumerable<TiCutTool> AllCutTools() => Tools;

        public IEnumerable<TiCutToolList> AllCutToolLists() =>
            Tools.SelectMany(t => t.ListNames).Distinct().Select(n => new TcCutToolList(n, Tools.Where(t => t.ListNames.Contains(n)).ToList())).ToList();

        public IEnumerable<TiPunch3DForm> AllPunch3DForms() => mForms ?? (mForms = TcLibraryData.Read("Punch3DForms.csv").Select(r => (TiPunch3DForm)new TcPunch3DForm
        {
            Id = r.Integer("Id"),
            Name = r.Text("Name"),
            DisplayName = r.Text("DisplayName"),
            Description = r.Text("Description"),
            Text = r.Text("Text"),
            Type = r.Text("Type"),
            Punch3DFormType = r.Enum<TePunch3DFormType>("FormType"),
            FormingDirection = r.Enum<TeFormingDirection>("Direction"),
            IsActive = r.Flag("Active"),
            PunchTool = new TcPunchTool { IdentNumber = r.Text("PunchToolIdent") },
            Template = r.Text("Template"),
            Representation2D = r.Text("Representation2D"),
            Parameters = r.Text("Parameters"),
        }).ToList());

        private List<TcCutTool> Tools => mTools ?? (mTools = TcLibraryData.Read("CutTools.csv").Select(r => new TcCutTool
        {
            Id = r.Text("Id"),
            Name = r.Text("Name"),
            CutToolType = r.Enum<TeCutToolType>("Type"),
            ToolParametersValue1 = r.Number("P1"),
            ToolParametersValue2 = r.Number("P2"),
            ToolParametersValue3 = r.Number("P3"),
            ToolParametersValue4 = r.Number("P4"),
            ToolParametersValue5 = r.Number("P5"),
            ToolParametersValue6 = r.Number("P6"),
            // The sheet thickness range in the model unit (metres), as the bend tools hand over their sizes.
            MinThickness = TcLengthQuantity.FromMilliMeter(r.Number("MinThickness")).SiValue,
            MaxThickness = TcLengthQuantity.FromMilliMeter(r.Number("MaxThickness")).SiValue,
            Locked = r.Flag("Locked"),
            PreviewImagePath = r.Text("Preview"),
            IsDrawingUsable = r.Flag("DrawingUsable"),
            UnitSystem = r.Enum<TeUnitSystem>("Unit"),
            ListNames = r.Text("Lists").Split(',').Select(n => n.Trim()).Where(n => n.Length > 0).ToList(),
        }).ToList());
    }

    // The machine limits are the largest of the cells in the data file; with no cell they are null.
    public class TcCellUtilityFacade : TiCellUtilityFacade
    {
        private List<TcCellInfo> mCells;

        public IEnumerable<TiCellInfo> AllCellInfos() => Cells;

        public TcForceQuantity MaxBendMachinePressFource => Cells.OrderByDescending(c => c.MaxPressForce.SiValue).FirstOrDefault()?.MaxPressForce;

        public TcLengthQuantity MaxBendMachineWidth => Cells.OrderByDescending(c => c.MaxBendWidth.SiValue).FirstOrDefault()?.MaxBendWidth;

        private List<TcCellInfo> Cells => mCells ?? (mCells = TcLibraryData.Read("Cells.csv").Select(r => new TcCellInfo
        {
            Name = r.Text("Name"),
            MaxPressForce = TcForceQuantity.FromKiloNewton(r.Number("MaxPressForce")),
            MaxBendWidth = TcLengthQuantity.FromMilliMeter(r.Number("MaxBendWidth")),
        }).ToList());
    }
}
