namespace Valdano.DradaRio.BoostDesign.Commands
{
    /// <summary>
    /// Generated class containing references to the Command ID of SpaceClaim Ribbon elements of the visual.xml file.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4", "1.0.0.0")]
    static internal class Tc2DTechnologyRibbonCommands
	{
        #region 源自 SheetMetal2DTechnologyTab
		/// <summary>
        /// CommandID of the tab: TwoDTechnologyTab
        /// </summary>
		public const string TwoDTechnologyTabCommand = "TwoDTechnologyTabCommand";
        
        /// <summary>
        /// CommandID of the group: TwoDTechnology|CutPreparationGroupCommand
        /// </summary>
        public const string CutPreparationGroupCommand = "CutPreparationGroupCommand";
        
        /// <summary>
        /// CommandID of the entry: TwoDTechnology|FoilRemovalCmd
        /// </summary>
        public const string FoilRemovalCmd = "FoilRemovalCmd";
        
        /// <summary>
        /// CommandID of the entry: TwoDTechnology|MarkBendCmd
        /// </summary>
        public const string MarkBendCmd = "MarkBendCmd";
        
        /// <summary>
        /// CommandID of the entry: TwoDTechnology|MarkGeometryCommand
        /// </summary>
        public const string MarkGeometryCommand = "MarkGeometryCommand";
        
        /// <summary>
        /// CommandID of the entry: TwoDTechnology|LaserPreparationCmd
        /// </summary>
        public const string LaserPreparationCmd = "LaserPreparationCmd";
        
        /// <summary>
        /// CommandID of the entry: TwoDTechnology|ReplaceThinSlitCmd
        /// </summary>
        public const string ReplaceThinSlitCmd = "ReplaceThinSlitCmd";
        
        /// <summary>
        /// CommandID of the entry: TwoDTechnology|ExportPunchFormProfileCommand
        /// </summary>
        public const string ExportPunchFormProfileCmd = "ExportPunchFormProfileCommand";
        
        /// <summary>
        /// CommandID of the entry: TwoDTechnology|TwoDBendLineDefinitionCommand
        /// </summary>
        public const string TwoDBendLineDefinitionCmd = "TwoDBendLineDefinitionCommand";
        #endregion

    }
}
