using Valdano.DradaRio.BoostDesign.DfmHighlightStrategy;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;

namespace Valdano.DradaRio.BoostDesign.DfMTaskPreExecution
{
    public class TcDfMCheckPartNamePreExecution : TcDfMPreExecutionBase
    {
        /// <summary>
        /// This rule never highlights anything, so the default, empty info is always returned.
        /// </summary>
        public override TsDfmHighlightInfo GetHighlightInfo(TcDFMRulesParam taskParam)
        {
            return default(TsDfmHighlightInfo);
        }



        public override void PreExecute()
        {
            // This rule highlights nothing, so there is nothing to prepare in the view.
        }

        public TcDfMCheckPartNamePreExecution() : base()
        {
        }
    }
}
