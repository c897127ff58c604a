/*
 * Sets a laser-preparation tool, given the executing command, on the active window and then runs
 * the base execution. The enabled state is taken straight from the base class's IsCommandEnabled,
 * without calling the base update.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcLaserPreparationCommand : TcLaPuProcessingBaseCommand
    {
        public TcLaserPreparationCommand() : base("LaserPreparationCmd")
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            (Window.ActiveWindow).SetTool(new TcLaserPreparationTool(command));
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            command.IsEnabled = IsCommandEnabled;
        }
    }
}
