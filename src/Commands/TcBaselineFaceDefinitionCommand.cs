/*
 * Activates the baseline-face definition tool on the active SpaceClaim window and then lets the
 * base class finish execution. On every update, the enabled state comes from the base class's
 * IsCommandEnabled.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcBaselineFaceDefinitionCommand : TcLaPuProcessingBaseCommand
    {
        public TcBaselineFaceDefinitionCommand() : base("DefineBaseLineFaceCommand")
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            (Window.ActiveWindow).SetTool(new TcBaselineFaceDefinitionTool(Command));
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            // The base update is not called, so IsCommandEnabled alone decides enablement.
            Command.IsEnabled = IsCommandEnabled;
        }
    }
}
