namespace Valdano.DradaRio.BoostDesign.Commands
{
    /// <summary>
    ///     Generated class containing references to the Command ID of SpaceClaim Ribbon elements of the visual.xml file.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4", "1.0.0.0")]
    internal static class Tc2DProcessingRibbonCommands
    {
        #region 源自 SheetMetal2DProcessingTab

        /// <summary>
        ///     CommandID of the tab: TwoDimensionalProcessingTab
        /// </summary>
        public const string TwoDimensionalProcessingTabCommand = "TwoDimensionalProcessingTabCommand";

        /// <summary>
        ///     CommandID of the group: 2DSketch|SmtEditRibbonGroup
        /// </summary>
        public const string SmtEditRibbonGroup = "SmtEditRibbonGroup";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|SmtSelect
        /// </summary>
        public const string SmtSelect = "SmtSelect";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|BoxSelect
        /// </summary>
        public const string BoxSelect = "BoxSelect";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|LassoSelect
        /// </summary>
        public const string LassoSelect = "LassoSelect";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|PolygonSelect
        /// </summary>
        public const string PolygonSelect = "PolygonSelect";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|PaintSelect
        /// </summary>
        public const string PaintSelect = "PaintSelect";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|SmtPull
        /// </summary>
        public const string SmtPull = "SmtPull";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|SmtMove
        /// </summary>
        public const string SmtMove = "SmtMove";

        /// <summary>
        ///     CommandID of the group: 2DSketch|ModeRibbonGroup
        /// </summary>
        public const string ModeRibbonGroup = "ModeRibbonGroup";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|SetModeSketch
        /// </summary>
        public const string SetModeSketch = "SetModeSketch";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|SetModeSection
        /// </summary>
        public const string SetModeSection = "SetModeSection";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|SetMode3D
        /// </summary>
        public const string SetMode3D = "SetMode3D";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|SmtTrimCorner
        /// </summary>
        public const string SmtTrimCorner = "SmtTrimCorner";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|SmtTrimAway
        /// </summary>
        public const string SmtTrimAway = "SmtTrimAway";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|SmtSplitOneCurve
        /// </summary>
        public const string SmtSplitOneCurve = "SmtSplitOneCurve";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|Bend
        /// </summary>
        public const string Bend = "Bend";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|ScaleBox
        /// </summary>
        public const string ScaleBox = "ScaleBox";

        /// <summary>
        ///     CommandID of the group: 2DSketch|CaeFixCurvesRibbonGroup
        /// </summary>
        public const string CaeFixCurvesRibbonGroup = "CaeFixCurvesRibbonGroup";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|CaeFitCurves
        /// </summary>
        public const string CaeFitCurves = "CaeFitCurves";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|CaeCurveGaps
        /// </summary>
        public const string CaeCurveGaps = "CaeCurveGaps";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|CaeDuplicateCurves
        /// </summary>
        public const string CaeDuplicateCurves = "CaeDuplicateCurves";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|CaeSmallCurves
        /// </summary>
        public const string CaeSmallCurves = "CaeSmallCurves";

        /// <summary>
        ///     CommandID of the group: 2DSketch|TwoDimentionalProcessingGroupCommand
        /// </summary>
        public const string TwoDimentionalProcessingGroupCommand = "TwoDimentionalProcessingGroupCommand";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|ThickenUpCmd
        /// </summary>
        public const string ThickenUpCmd = "ThickenUpCmd";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|LayoutAssistantCmd
        /// </summary>
        public const string LayoutAssistantCmd = "LayoutAssistantCmd";

        /// <summary>
        ///     CommandID of the entry: 2DSketch|SaveStructureCommand
        /// </summary>
        public const string SaveStructureCommand = "SaveStructureCommand";

        #endregion
    }
}
