/*
 * Highlights every feature affected by a different-form-direction DfM rule as an area, viewed from
 * the top with no selectable objects. PreExecute delegates to SetHighlightInfoForDfmRule, which
 * reads the rule parameter from ObjectProvider, builds highlight info from the whole
 * AffectedFeatureList and executes the Area strategy the factory returns.
 */
using Valdano.DradaRio.BoostDesign.DfmHighlightStrategy;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;

namespace Valdano.DradaRio.BoostDesign.DfMTaskPreExecution
{
    public class TcDfMDifferentFormDirectionRulePreExecution : TcDfMPreExecutionBase
    {
        public override void PreExecute()
        {
            SetHighlightInfoForDfmRule();
        }

        public override TeViewProjection Orientation
        {
            get
            {
                return TeViewProjection.Top;
            }
        }

        public override System.Collections.Generic.IEnumerable<ProcessDataModel.TcPDMObject> SelectableObjects
        {
            get
            {
                return new System.Collections.Generic.List<ProcessDataModel.TcPDMObject>();
            }
        }

        public override TsDfmHighlightInfo GetHighlightInfo(TcDFMRulesParam taskParam)
        {
            // Unfiltered: every affected feature, of any type, goes into the highlight.
            return new TsDfmHighlightInfo(taskParam.AffectedFeatureList);
        }

        /// <summary>
        /// Sets the highlight information for dfm rule.
        /// </summary>
        private void SetHighlightInfoForDfmRule()
        {
            if(ObjectProvider == null)
            {
                return;
            }

            // Both a missing ObjectProvider and a CustomParam that is not a TcDFMRulesParam end
            // the step silently.
            if(!(ObjectProvider.CustomParam is TcDFMRulesParam taskParam))
            {
                return;
            }
            var dfmHighlightInfo = GetHighlightInfo(taskParam);
            TcHighlightStrategyBase strategy = TcDfmHighlightStrategyFactory.GetDfmPreExecutionStrategyFactory(TeProblemViewStrategy.Area, dfmHighlightInfo);

            // The factory may return null, in which case nothing is highlighted.
            if (strategy != null)
            {
                strategy.Execute();
            }
        }
    }
}
