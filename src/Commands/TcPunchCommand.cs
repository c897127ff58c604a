using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    /// <summary>
    /// Starts the punch creation tool; the punch tool type commands fill it with the chosen tool.
    /// </summary>
    public class TcPunchCommand : TcLaPuProcessingBaseCommand
    {
        public TcPunchCommand() : base("PunchCmd")
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            (Window.ActiveWindow).SetTool(new TcPunchCreationTool(command));
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            command.IsEnabled = IsCommandEnabled;
        }
    }
}
