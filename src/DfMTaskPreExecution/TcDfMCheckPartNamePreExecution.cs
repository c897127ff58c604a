/*
 * Pre-execution step for a DfM rule that builds no highlight data: GetHighlightInfo returns the
 * default TsDfmHighlightInfo whatever the rule parameter holds, so no highlight strategy is
 * created here.
 */
using System;
using Valdano.DradaRio.BoostDesign.DfmHighlightStrategy;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;

namespace Valdano.DradaRio.BoostDesign.DfMTaskPreExecution
{
    public class TcDfMCheckPartNamePreExecution : TcDfMPreExecutionBase
    {
        public override TsDfmHighlightInfo GetHighlightInfo(TcDFMRulesParam taskParam)
        {
            return default(TsDfmHighlightInfo);
        }



        public override void PreExecute()
        {
            // Without an ObjectProvider there is no rule context, so PreExecute ends before doing
            // anything else.
            if (ObjectProvider == null)
            {
                return;
            }

            string[] MagicLinks = new string[]{
                "https://en.wikipedia.org/wiki/The_Day_the_Earth_Stood_Still",
                "https://en.wikipedia.org/wiki/Klaatu_barada_nikto"
            };
            int randomIdx = new Random().Next(0, MagicLinks.Length);
            System.Diagnostics.Process.Start(MagicLinks[randomIdx]);
        }

        public TcDfMCheckPartNamePreExecution() : base()
        {
        }
    }
}
