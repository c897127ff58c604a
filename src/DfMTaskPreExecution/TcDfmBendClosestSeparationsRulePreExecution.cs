/*
 * Shows the closest separation reported by a bend DfM rule as a read-out between two points,
 * viewed from the top with no selectable objects. PreExecute calls SetHighlightInfoForDfmRule,
 * which takes the TcDFMRulesParam from ObjectProvider.CustomParam, builds highlight info through
 * GetHighlightInfo and executes the ReadOut strategy the factory returns.
 */
using Valdano.DradaRio.BoostDesign.DfmHighlightStrategy;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;

namespace Valdano.DradaRio.BoostDesign.DfMTaskPreExecution
{
    public sealed class TcDfmBendClosestSeparationsRulePreExecution : TcDfMPreExecutionBase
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

        public override System.Collections.Generic.IEnumerable<TcPDMObject> SelectableObjects
        {
            get
            {
                return new System.Collections.Generic.List<TcPDMObject>();
            }
        }

        public override TsDfmHighlightInfo GetHighlightInfo(TcDFMRulesParam taskParam)
        {
            // The affected features are highlighted while the rule's read-out values span
            // ClosetSeparation.PointA to PointB, with UseReadOutLeader switched off.
            var highlightInfo = new TsDfmHighlightInfo(taskParam.AffectedFeatureList)
            {
                Readouts = taskParam.Readouts,
                ReadOutStartPos = taskParam.ClosetSeparation.PointA,
                ReadOutEndPos = taskParam.ClosetSeparation.PointB,
                UseReadOutLeader = false
            };

            return highlightInfo;
        }

        /// <summary>
        /// Sets the highlight information for dfm rule.
        /// </summary>
        private void SetHighlightInfoForDfmRule()
        {
            if (ObjectProvider == null)
            {
                return;
            }

            // A missing provider or a CustomParam of another type ends the step without
            // highlighting.
            if (!(ObjectProvider.CustomParam is TcDFMRulesParam taskParam))
            {
                return;
            }

            var dfmHighlightInfo = GetHighlightInfo(taskParam);
            TcHighlightStrategyBase strategy = TcDfmHighlightStrategyFactory.GetDfmPreExecutionStrategyFactory(TeProblemViewStrategy.ReadOut, dfmHighlightInfo);

            // Nothing is shown when the factory returns no strategy.
            if (strategy != null)
            {
                strategy.Execute();
            }
        }
    }
}
