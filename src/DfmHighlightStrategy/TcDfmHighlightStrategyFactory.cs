/*
 * Maps a TeProblemViewStrategy value to the highlight strategy that carries it out, passing the
 * same TsDfmHighlightInfo to each. Every strategy constructor runs through
 * TcHighlightStrategyBase, which executes the DfM tool command and keeps the active tool. Calling
 * this factory therefore activates that tool even before Execute is called on the result.
 */
namespace Valdano.DradaRio.BoostDesign.DfmHighlightStrategy
{
    using SpaceClaimInfra.DFMInfrastructure;

    /// <summary>
    /// Factory method which instantiate <see cref="TcHighlightStrategyBase"/> for different scenarios
    /// </summary>
    public static class TcDfmHighlightStrategyFactory
    {
        /// <summary>
        /// Factory method to provide <see cref="TcHighlightStrategyBase"/> as per strategy type and  scenario
        /// </summary>
        /// <param name="strategyType"><see cref="TeProblemViewStrategy"/></param>
        /// <param name="dfmHighlightResource"><see cref="TsDfmHighlightInfo"/></param>
        /// <returns><see cref="TcHighlightStrategyBase"/></returns>
        public static TcHighlightStrategyBase GetDfmPreExecutionStrategyFactory(
            TeProblemViewStrategy strategyType, TsDfmHighlightInfo dfmHighlightResource)
        {
            // Stays null for any value not matched below, so callers receive null rather than an
            // exception and must check for it before calling Execute.
            TcHighlightStrategyBase highlightStrategyBase = null;

            switch (strategyType)
            {
                case TeProblemViewStrategy.Highlight:
                    highlightStrategyBase = new TcHighlightGraphics(dfmHighlightResource);
                    break;
                case TeProblemViewStrategy.ZoomToProjection:
                    highlightStrategyBase = new TcZoomToProjection(dfmHighlightResource);
                    break;
                case TeProblemViewStrategy.HighlightAndZoom:
                    highlightStrategyBase = new TcHighlightAndZoom(dfmHighlightResource);
                    break;
                case TeProblemViewStrategy.HighlightWithTextOnly:
                    highlightStrategyBase = new TcHighlightWithText(dfmHighlightResource);
                    break;
                // This case combines every step: old readouts are cleared, indicators and readouts
                // are created, and then the view is zoomed.
                case TeProblemViewStrategy.HighlightWithTextAndZoom:
                    highlightStrategyBase = new TcHighlightWithTextAndZoom(dfmHighlightResource);
                    break;
            }

            return highlightStrategyBase;
        }
    }
}
