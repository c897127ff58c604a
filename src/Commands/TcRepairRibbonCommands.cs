namespace Valdano.DradaRio.BoostDesign.Commands
{
    /// <summary>
    /// Generated class containing references to the Command ID of SpaceClaim Ribbon elements of the visual.xml file.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4", "1.0.0.0")]
    static class TcRepairRibbonCommands
	{
        #region 源自 RepairTab
		/// <summary>
        /// CommandID of the tab: CaeRepairRibbonTab
        /// </summary>
		public const string CaeRepairRibbonTab = "CaeRepairRibbonTab";
        
        /// <summary>
        /// CommandID of the group: RepairSheetMetal|RepairSheetMetalGroupCommand
        /// </summary>
        public const string RepairSheetMetalGroupCommand = "RepairSheetMetalGroupCommand";
        
        /// <summary>
        /// CommandID of the entry: RepairSheetMetal|AutoConvertCommand
        /// </summary>
        public const string AutoConvertCommand = "AutoConvertCommand";
        
        /// <summary>
        /// CommandID of the group: RepairAssembly|RepairAssemblyGroupCommand
        /// </summary>
        public const string RepairAssemblyGroupCommand = "RepairAssemblyGroupCommand";
        
        /// <summary>
        /// CommandID of the entry: RepairAssembly|RepairAssemblyToolCommand
        /// </summary>
        public const string SMITCommand = "SMITCommand";
        
        /// <summary>
        /// CommandID of the entry: RepairAssembly|ExplodeAssemblyCommand
        /// </summary>
        public const string ExplodeAssemblyCommand = "ExplodeAssemblyCommand";
        #endregion

    }
}
