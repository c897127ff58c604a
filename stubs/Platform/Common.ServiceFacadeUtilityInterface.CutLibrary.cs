// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary
{
    // The ribbon's "all punches" list is the multi-line type (every tool, single-stroke ones when restricted); its oblong list the oblong type.
    public enum TeCutToolType
    {
        eSquarePunch, eFormPunch, eMarkingPunch, eMultiBendPunch, eRectangularPunch, eRoundPunch,
        eEmbossingPunch, Oblong, MLine, LoadSensing, OpeningTool, CheckingTool, KissTool, InnerPlungeAndCheckPlunge, NotchSmash,
        CounterStamp, TurnTool, CheckingAndCompensationPlunge, DownsetTool, JogShutterTool, NibblingTool, ThreadFormingTool,
        MarkingTool, EmbossingTool, CircularOblong, eTangentNotcher, eOpenEndPunch, eRoundAndChip, eShearCut, eNibblingTool,
        eProfileCutting, eConventionalTool, eEngravingLamp, eEngravingLaserKrs, eSlittingTool, eClinchPressingTool,
        eBracketClinchTool, eBracketClinchToolMatrix, eHemmingTool, eRollClinchTool, eFlangingTool, eLaserCutKrs,
        SquareNotchPunch, RoundNotchPunch, Punch2Point, PunchRectangular, PunchCircular, PunchFlat, CutTool,
        eAllPunches = MLine, eOblongPunch = Oblong,
    }

    public enum TeCutToolDimensions
    {
        eDiameter, eNone, eLength, eWidth, eCoreDiameter, eBoundingBoxLength, eBoundingBoxWiidth, eRadius, eLengthToWidth,
        eOpeningAngle, eMaxFlangeWidth, eUnknown,
    }

    // TeFormingProfile lives in SpaceClaimInfra.SpaceClaimInfraInterface: every add-in file that names it imports that namespace (moved by h4).

    public interface TiPunch3DForm
    {
        long Id { get; }
        string Name { get; }
        string DisplayName { get; }
        string Description { get; }
        string DisplayDescription { get; }
        string Text { get; }
        string Type { get; }
        TePunch3DFormType Punch3DFormType { get; }
        TeFormingDirection FormingDirection { get; }
        bool IsActive { get; }
        string Parameters { get; }
        string Template { get; }
        string Representation2D { get; }
        TiPunchTool PunchTool { get; }
    }

    public interface TiCutTool
    {
        string Id { get; }
        string Name { get; }
        TeCutToolType CutToolType { get; }
        double ToolParametersValue1 { get; }
        double ToolParametersValue2 { get; }
        double ToolParametersValue3 { get; }
        double ToolParametersValue4 { get; }
        double ToolParametersValue5 { get; }
        double ToolParametersValue6 { get; }
        double MinThickness { get; }
        double MaxThickness { get; }
        bool Locked { get; }
        string PreviewImagePath { get; }
        bool IsDrawingUsable { get; }
    }

    public interface TiCutToolList
    {
        string Name { get; }
        IEnumerable<TiCutTool> GetTools(TeUnitSystem unitSystem, bool lockedOnly);
    }

    public interface TiCutToolCache
    {
        IEnumerable<TiCutTool> GetAllCutTools();
        IEnumerable<TiCutToolList> GetAllCutToolLists();
        IEnumerable<TiCutTool> GetToolsFromToolListByToolType(string toolListName, TeCutToolType toolType);
    }

    public interface TiCutToolUtilityFacade
    {
        IEnumerable<TiCutTool> AllCutTools();
        IEnumerable<TiCutToolList> AllCutToolLists();
        IEnumerable<TiPunch3DForm> AllPunch3DForms();
    }

    // The add-in's punch 3D form information (registered in the component registry).
    public interface TiPunch3DFormInfoProvider
    {
        TiPropertyParameters GetFormToolParametersByForm(TiPunch3DForm form);
    }

    // A dialog that lets the user pick a value (a cut tool's id for the punch tool list).
    public interface TiPropertyDialog
    {
        object DialogValue { get; }
        bool ShowModal(IntPtr parent);
    }

    public class TcCutTool : TiCutTool
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public TeCutToolType CutToolType { get; set; }
        public double ToolParametersValue1 { get; set; }
        public double ToolParametersValue2 { get; set; }
        public double ToolParametersValue3 { get; set; }
        public double ToolParametersValue4 { get; set; }
        public double ToolParametersValue5 { get; set; }
        public double ToolParametersValue6 { get; set; }
        public double MinThickness { get; set; }
        public double MaxThickness { get; set; }
        public bool Locked { get; set; }
        public string PreviewImagePath { get; set; }
        public bool IsDrawingUsable { get; set; }
        public TeUnitSystem UnitSystem { get; set; }
        public List<string> ListNames { get; set; } = new List<string>();
    }

    // A named cut tool list: its tools are those of the library whose list names hold it.
    public class TcCutToolList : TiCutToolList
    {
        private readonly IEnumerable<TcCutTool> mTools;

        public TcCutToolList(string name, IEnumerable<TcCutTool> tools)
        {
            Name = name;
            mTools = tools;
        }

        public string Name { get; }

        public IEnumerable<TiCutTool> GetTools(TeUnitSystem unitSystem, bool lockedOnly) =>
            mTools.Where(t => t.UnitSystem.Equals(unitSystem) && (!lockedOnly || t.Locked)).ToList();
    }

    public class TcCutToolCache : TiCutToolCache
    {
        private readonly List<TiCutTool> mTools;
        private readonly List<TiCutToolList> mLists;

        public TcCutToolCache(IEnumerable<TiCutTool> tools, IEnumerable<TiCutToolList> lists)
        {
            mTools = tools.ToList();
            mLists = lists.ToList();
        }

        public IEnumerable<TiCutTool> GetAllCutTools() => mTools;

        public IEnumerable<TiCutToolList> GetAllCutToolLists() => mLists;

        // The tools of the named list (of every unit system) that have the given type.
        public IEnumerable<TiCutTool> GetToolsFromToolListByToolType(string toolListName, TeCutToolType toolType) =>
            mLists.Where(l => l.Name == toolListName)
                .SelectMany(l => Enum.GetValues(typeof(TeUnitSystem)).Cast<TeUnitSystem>().SelectMany(u => l.GetTools(u, false)))
                .Where(t => t.CutToolType == toolType)
                .ToList();
    }

    public static class TcCutToolCacheBuilder
    {
        public static TiCutToolCache Cache(TiCutToolUtilityFacade facade) => new TcCutToolCache(facade.AllCutTools(), facade.AllCutToolLists());
    }
}
