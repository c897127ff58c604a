/*
 * Puts a new foil-removal tool, built from the executing command, on the active window, with
 * enablement taken from IsCommandEnabled. Unlike the processing commands here, execution does not
 * chain to the base OnExecute.
 */
using System.Drawing;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcFoilRemovalCommand : Tc2DTechnologyCommandBase
    {
        public TcFoilRemovalCommand(string name) : base(name)
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect) => (Window.ActiveWindow).SetTool(new TcFoilRemovalTool(command));

        protected override void OnUpdate(Command command) => command.IsEnabled = IsCommandEnabled;
    }
}
