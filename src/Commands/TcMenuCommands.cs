namespace Valdano.DradaRio.BoostDesign.Commands
{
    /// <summary>
    /// Generated class containing references to the Command ID of menu entries in the visual.xml file of component ValdanoCAEInfrastructure.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4", "1.0.0.0")]
    static class TcMenuCommands
	{
        #region 源自 MainMenuTab
		/// <summary>
        /// CommandID of the entry: ImportPartCommand
        /// </summary>
		public const string ImportPartCommand = "ImportPartCommand";
        
        /// <summary>
        /// CommandID of the entry: AddOriginalFileCommand
        /// </summary>
        public const string AddOriginalFileCommand = "AddOriginalFileCommand";
        
        /// <summary>
        /// CommandID of the entry: ClosePartCommand
        /// </summary>
        public const string ClosePartCommand = "ClosePartCommand";
        
        /// <summary>
        /// CommandID of the entry: CreateNewSolutionCommand
        /// </summary>
        public const string CreateNewSolutionCommand = "CreateNewSolutionCommand";
        
        /// <summary>
        /// CommandID of the entry: CreateNewSheetMetalCommand
        /// </summary>
        public const string CreateNewSheetMetalCommand = "CreateNewSheetMetalCommand";
        
        /// <summary>
        /// CommandID of the entry: AnalysisPackagerCommand
        /// </summary>
        public const string AnalysisPackagerCommand = "AnalysisPackagerCommand";
        #endregion

    }
}
