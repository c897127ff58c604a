/*
 * Works like the text-only strategy: it clears old readouts, redraws indicators and readouts, then
 * zooms the active window to its extents.
 */
namespace Valdano.DradaRio.BoostDesign.DfmHighlightStrategy
{
    public class TcHighlightWithTextAndZoom : TcHighlightStrategyBase
    {
        public TcHighlightWithTextAndZoom(TsDfmHighlightInfo highlightResource) : base(highlightResource)
        {
        }

        public override void Execute()
        {
            ClearToolRendering();
            HighlightAffectedFeatures();
            SetReadOuts();
            ZoomToExtent();
        }
    }
}
