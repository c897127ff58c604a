/*
 * Highlights the affected features and then zooms the active window to its extents, leaving any
 * earlier readouts on the tool.
 */
namespace Valdano.DradaRio.BoostDesign.DfmHighlightStrategy
{
    /// <summary>
    /// This class provide highlight pre-execution strategies
    /// </summary>
    public class TcHighlightAndZoom : TcHighlightStrategyBase
    {
        public TcHighlightAndZoom(TsDfmHighlightInfo highlightInfo) : base(highlightInfo)
        {
        }

        public override void Execute()
        {
            HighlightAffectedFeatures();
            ZoomToExtent();
        }
    }
}
