/*
 * Sets a mark-bend tool, built from the Command property, on the active window and then runs the
 * base execution. Enablement is the base class's IsCommandEnabled, and the base update is not
 * called.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcMarkBendCommand : TcLaPuProcessingBaseCommand
    {
        public TcMarkBendCommand() : base("MarkBendCmd")
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            (Window.ActiveWindow).SetTool(new TcMarkBendTool(Command));
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            command.IsEnabled = IsCommandEnabled;
        }
    }
}
