namespace Valdano.DradaRio.BoostDesign.Commands
{
    /// <summary>
    /// Generated class containing references to the Command ID of SpaceClaim Ribbon elements of the visual.xml file.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4", "1.0.0.0")]
    static class TcMeasureRibbonCommands
	{
        #region 源自 AnalysisTab2D
		/// <summary>
        /// CommandID of the tab: AnalysisRibbonTab
        /// </summary>
		public const string AnalysisRibbonTab = "AnalysisRibbonTab";
        
        /// <summary>
        /// CommandID of the group: Analysis2D|QualityRibbonGroup
        /// </summary>
        public const string QualityRibbonGroup = "QualityRibbonGroup";
        
        /// <summary>
        /// CommandID of the entry: Analysis2D|TwoDCompareCmd
        /// </summary>
        public const string TwoDCompareCmd = "TwoDCompareCmd";
        #endregion

    }
}
