namespace Valdano.DradaRio.BoostDesign.DfmHighlightStrategy
{
    using BoostDesign.DfmHighlightStrategy.IndicatorsAndReadouts;
    using BoostDesign.Tools;
    using SystemFW.Helper;
    using SystemFW;

    using AppFW.ViewManagement;
    using SpaceClaim.Api.V16;
    using System.Linq;

    /// <summary>
    /// This class provide highlight pre-execution strategies
    /// </summary>
    public abstract class TcHighlightStrategyBase
    {
        /// <summary>
        /// Update the display of provided geometry in the pre-glance manner
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// Constructor for <see cref="TcHighlightStrategyBase"/>
        /// </summary>
        /// <param name="highlightInfo"><see cref="TsDfmHighlightInfo"/></param>
        protected TcHighlightStrategyBase(TsDfmHighlightInfo highlightInfo)
        {
            DfmHighlightInfo = highlightInfo;
            // The tool is fetched at construction, so building any strategy switches the active
            // tool even before Execute runs.
            DfMTool = GetDfMTool();
        }

        /// <summary>
        /// Highlight the affected features
        /// </summary>
        internal void HighlightAffectedFeatures()
        {
            // Indicators are created before the rendering is set, and the rendering is only
            // replaced when a graphic was supplied.
            TcDfMIndicators.CreateIndicators(DfmHighlightInfo, DfMTool);

            if (DfmHighlightInfo.Graphic != null)
            {
                DfMTool.Rendering = DfmHighlightInfo.Graphic.Graphic;
            }
        }

        /// <summary>
        /// Set readouts 
        /// </summary>
        internal void SetReadOuts()
        {
            TcDfMReadouts.CreateReadouts(DfmHighlightInfo, DfMTool);
        }

        /// <summary>
        /// Clear the rendering(for now deleting all the previous readouts)
        /// </summary>
        internal void ClearToolRendering()
        {           
            // ToList copies the readouts first because deleting one while enumerating the live
            // collection would change it mid-loop.
            foreach (var readout in DfMTool.Readouts.ToList())
            {
                readout.Delete();
            }

            // Clearing the rendering drops the previous problem's graphic so it does not remain
            // beside the new highlight.
            DfMTool.Rendering = null;
        }

        /// <summary>
        /// Zoom to extent
        /// </summary>
        internal void ZoomToExtent()
        {
            var windowManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiWindowManager>();
            // Zooms the active window to all content, not only to the affected features.
            windowManager.ActiveWindow.ZoomExtents();
        }

        /// <summary>
        /// Provide access to registered DfM Tool
        /// </summary>
        /// <returns><see cref="TcDfMTool"/></returns>
        private static TcDfMTool GetDfMTool()
        {
            // Activating the DfM tool command makes it the active tool; the cast yields null if
            // another tool ends up active.
            Command.Execute(TcNameConstants.DfMToolCmd);
            return Window.ActiveWindow.ActiveTool as TcDfMTool;
        }
        
        public TsDfmHighlightInfo DfmHighlightInfo { get; private set; }

        private TcDfMTool DfMTool { get; set; }
    }
}
