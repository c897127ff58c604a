/*
 * Only draws indicators and the optional graphic for the affected features; it neither clears
 * earlier readouts nor adds readouts or zooms.
 */
namespace Valdano.DradaRio.BoostDesign.DfmHighlightStrategy
{
    /// <summary>
    /// This class provide highlight pre-execution strategies
    /// </summary>
    public class TcHighlightGraphics : TcHighlightStrategyBase
    {
        public TcHighlightGraphics(TsDfmHighlightInfo highlightInfo) :base(highlightInfo)
        {
        }

        public override void Execute()
        {
            HighlightAffectedFeatures();
        }
    }
}
