/*
 * Sets a thicken-up tool on the active window, passing this command object instead of the API
 * Command, and assigns the shortcut mnemonic 'W' before base initialization. With no OnUpdate
 * override, enablement is left to the base class.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcThickenUpCommand : TcLaPuProcessingBaseCommand
    {
        public TcThickenUpCommand() : base("ThickenUpCmd")
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            (Window.ActiveWindow).SetTool(new TcThickenUpTool(this));
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnInitialize(Command command)
        {
            command.ShortcutMnemonic = 'W';
            base.OnInitialize(command);
        }
    }
}
