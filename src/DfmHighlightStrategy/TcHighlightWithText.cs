/*
 * Shows the affected features with their value readouts. Earlier readouts and rendering are
 * removed first, so only this problem's text remains.
 */
namespace Valdano.DradaRio.BoostDesign.DfmHighlightStrategy
{
    /// <summary>
    /// This class provide highlight pre-execution strategies
    /// </summary>
    public class TcHighlightWithText : TcHighlightStrategyBase
    {
        public TcHighlightWithText(TsDfmHighlightInfo highlightInfo) : base(highlightInfo)
        {
        }

        public override void Execute()
        {
            ClearToolRendering();
            HighlightAffectedFeatures();
            SetReadOuts();
        }
    }
}
