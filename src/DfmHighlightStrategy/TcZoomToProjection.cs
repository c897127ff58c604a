namespace Valdano.DradaRio.BoostDesign.DfmHighlightStrategy
{
    /// <summary>
    /// This class provides Zoom to projection strategy
    /// </summary>
    public class TcZoomToProjection : TcHighlightStrategyBase
    {
       public TcZoomToProjection(TsDfmHighlightInfo highlightInfo): base (highlightInfo)
        {
        }

        public override void Execute()
        {
            // Changes only the view; nothing is highlighted.
            ZoomToExtent();
        }
    }
}
