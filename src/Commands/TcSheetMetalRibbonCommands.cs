using System.CodeDom.Compiler;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    /// <summary>
    ///     Generated class containing references to the Command ID of SpaceClaim Ribbon elements of the visual.xml file.
    /// </summary>
    [GeneratedCode("T4", "1.0.0.0")]
    internal static class TcSheetMetalRibbonCommands
    {
        #region 源自 SheetMetalTab

        /// <summary>
        ///     CommandID of the tab: SheetMetalRibbonTab
        /// </summary>
        public const string SheetMetalRibbonTab = "SheetMetalRibbonTab";

        /// <summary>
        ///     CommandID of the group: SheetMetal|SmtImportRibbonGroup
        /// </summary>
        public const string SmtImportRibbonGroup = "SmtImportRibbonGroup";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtConvert
        /// </summary>
        public const string SmtConvert = "SmtConvert";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtSquareUpEdgesTool
        /// </summary>
        public const string SmtSquareUpEdgesTool = "SmtSquareUpEdgesTool";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtIdentify
        /// </summary>
        public const string SmtIdentify = "SmtIdentify";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtIdentifyBeads
        /// </summary>
        public const string SmtIdentifyBeads = "SmtIdentifyBeads";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtIdentifyForms
        /// </summary>
        public const string SmtIdentifyForms = "SmtIdentifyForms";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtIdentifySpecialBends
        /// </summary>
        public const string SmtIdentifySpecialBends = "SmtIdentifySpecialBends";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtIdentifyGussets
        /// </summary>
        public const string SmtIdentifyGussets = "SmtIdentifyGussets";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtIdentifyHems
        /// </summary>
        public const string SmtIdentifyHems = "SmtIdentifyHems";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtIdentifyJoggles
        /// </summary>
        public const string SmtIdentifyJoggles = "SmtIdentifyJoggles";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtIdentifyNotches
        /// </summary>
        public const string SmtIdentifyNotches = "SmtIdentifyNotches";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtIdentifyTabs
        /// </summary>
        public const string SmtIdentifyTabs = "SmtIdentifyTabs";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtIdentifyReliefs
        /// </summary>
        public const string SmtIdentifyReliefs = "SmtIdentifyReliefs";

        /// <summary>
        ///     CommandID of the group: SheetMetal|DfmAnalyserGroupCommand
        /// </summary>
        public const string DfmAnalyserGroupCommand = "DfmAnalyserGroupCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|ValidateGeometryCommand
        /// </summary>
        public const string ValidateGeometryCommand = "ValidateGeometryCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|DFMAnlayserCommand
        /// </summary>
        public const string DFMAnlayserCommand = "DFMAnlayserCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|AllDFMRulesCommand
        /// </summary>
        public const string AllDFMRulesCommand = "AllDFMRulesCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|BendInnerRadiusRuleCommand
        /// </summary>
        public const string BendInnerRadiusRuleCommand = "BendInnerRadiusRuleCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|BendMinimumInnerRadiusRuleCommand
        /// </summary>
        public const string BendMinimumInnerRadiusRuleCommand = "BendMinimumInnerRadiusRuleCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|MaximumBendLengthRuleCommand
        /// </summary>
        public const string MaximumBendLengthRuleCommand = "MaximumBendLengthRuleCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|BendClosestSeparationRuleCommand
        /// </summary>
        public const string BendClosestSeparationRuleCommand = "BendClosestSeparationRuleCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|PartThicknessRuleCommand
        /// </summary>
        public const string PartThicknessRuleCommand = "PartThicknessRuleCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|PartUnfoldRuleCommand
        /// </summary>
        public const string PartUnfoldRuleCommand = "PartUnfoldRuleCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|DifferentFormDirectionRuleCommand
        /// </summary>
        public const string DifferentFormDirectionRuleCommand = "DifferentFormDirectionRuleCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|MinimumFlangeLengthRuleCommand
        /// </summary>
        public const string MinimumFlangeLengthRuleCommand = "MinimumFlangeLengthRuleCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|CheckToolTypeAssignmentRuleCommand
        /// </summary>
        public const string CheckToolTypeAssignmentRuleCommand = "CheckToolTypeAssignmentRuleCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|CheckForMissingNotchesRuleCommand
        /// </summary>
        public const string CheckForMissingNotchesRuleCommand = "CheckForMissingNotchesRuleCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|MoreDFMRulesCommand
        /// </summary>
        public const string MoreDFMRulesCommand = "MoreDFMRulesCommand";

        /// <summary>
        ///     CommandID of the group: SheetMetal|DefaultToolTypesGroupCommand
        /// </summary>
        public const string DefaultToolTypesGroupCommand = "DefaultToolTypesGroupCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|BendLabelItemCommand
        /// </summary>
        public const string BendLabelItemCommand = "BendLabelItemCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|ToolFilterLabelCommand
        /// </summary>
        public const string ToolFilterLabelCommand = "ToolFilterLabelCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|PunchLabelItemCommand
        /// </summary>
        public const string PunchLabelItemCommand = "PunchLabelItemCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|DefaultUpperToolTypeComboboxCommand
        /// </summary>
        public const string DefaultUpperToolTypeComboboxCommand = "DefaultUpperToolTypeComboboxCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|DefaultLowerToolTypeComboboxCommand
        /// </summary>
        public const string DefaultLowerToolTypeComboboxCommand = "DefaultLowerToolTypeComboboxCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|DefaultPunchToolTypeComboboxCommand
        /// </summary>
        public const string DefaultPunchToolTypeComboboxCommand = "DefaultPunchToolTypeComboboxCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|BendToolAssignmentTableCommand
        /// </summary>
        public const string BendToolAssignmentTableCommand = "BendToolAssignmentTableCommand";

        /// <summary>
        ///     CommandID of the group: SheetMetal|SmtFlatRibbonGroup
        /// </summary>
        public const string SmtFlatRibbonGroup = "SmtFlatRibbonGroup";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtUnfold
        /// </summary>
        public const string SmtUnfold = "SmtUnfold";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|DefineBaseLineFaceCommand
        /// </summary>
        public const string DefineBaseLineFaceCommand = "DefineBaseLineFaceCommand";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|Export2DViewCommand
        /// </summary>
        public const string Export2DViewCommand = "Export2DViewCommand";

        /// <summary>
        ///     CommandID of the group: SheetMetal|SmtCreateRibbonGroup
        /// </summary>
        public const string SmtCreateRibbonGroup = "SmtCreateRibbonGroup";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|PunchCmd
        /// </summary>
        public const string PunchCmd = "PunchCmd";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtFormsGallery
        /// </summary>
        public const string SmtFormsGallery = "SmtFormsGallery";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtSplit
        /// </summary>
        public const string SmtSplit = "SmtSplit";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtBead
        /// </summary>
        public const string SmtBead = "SmtBead";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtBendUp
        /// </summary>
        public const string SmtBendUp = "SmtBendUp";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtMarker
        /// </summary>
        public const string SmtMarker = "SmtMarker";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtDoubleWall
        /// </summary>
        public const string SmtDoubleWall = "SmtDoubleWall";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtGusset
        /// </summary>
        public const string SmtGusset = "SmtGusset";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtTab
        /// </summary>
        public const string SmtTab = "SmtTab";

        /// <summary>
        ///     CommandID of the entry: SheetMetal|SmtHinge
        /// </summary>
        public const string SmtHinge = "SmtHinge";

        #endregion
    }
}
