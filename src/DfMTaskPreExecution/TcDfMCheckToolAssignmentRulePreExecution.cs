/*
 * Highlights the bend faces touched by a tool-assignment DfM rule. PreExecute reads the rule
 * parameter from ObjectProvider.CustomParam, GetHighlightInfo gathers the faces of every
 * TcSheetMetalBend in AffectedFeatureList, and the factory turns that into a ReadOut strategy, run
 * when one is returned. The view is Top and nothing is selectable.
 */
using System.Linq;
using Valdano.DradaRio.BoostDesign.DfmHighlightStrategy;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.DfMTaskPreExecution
{
    public class TcDfMCheckToolAssignmentRulePreExecution : TcDfMPreExecutionBase
    {
        public override TsDfmHighlightInfo GetHighlightInfo(TcDFMRulesParam taskParam)
        {
            // Non-bend features are dropped; a list holding no bends, or bends without faces,
            // yields the default highlight info.
            var bends = taskParam.AffectedFeatureList.OfType<TcSheetMetalBend>();
            if (bends.Any())
            {
                var bendFaces = bends.SelectMany(b => b.BendFaces); 
                if(bendFaces.Any())
                {
                    return new TsDfmHighlightInfo(bendFaces);
                }
            }

            return default(TsDfmHighlightInfo);
        }

        public override void PreExecute()
        {
            if (ObjectProvider == null)
            {
                return;
            }

            // A CustomParam of any other type, or null, makes this a no-op.
            if (ObjectProvider.CustomParam is TcDFMRulesParam taskParam)
            {
                var dfmHighlightInfo = GetHighlightInfo(taskParam);
                TcHighlightStrategyBase strategy = TcDfmHighlightStrategyFactory.GetDfmPreExecutionStrategyFactory(TeProblemViewStrategy.ReadOut, dfmHighlightInfo);

                if (strategy != null)
                {
                    strategy.Execute();
                }
            }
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
                // A fresh empty list on each get, so callers see no selectable objects.
                return new System.Collections.Generic.List<TcPDMObject>();
            }
        }
    }
}
