/*
 * Defines the hatch-definition command. Initialization sets its tooltips, text and image, and each
 * update enables it from the base class's IsCommandEnabled. Executing it activates a
 * TcHatchDefinitionTool in the active window and then hands on to the base class.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;


namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcHatchDefinitionCommand : TcLaPuProcessingBaseCommand
    {
        public TcHatchDefinitionCommand() : base("DefineHatchCommand")
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // The tool is set before base.OnExecute runs, so the base class's execute handling
            // happens with the hatch tool already active.
            Window.ActiveWindow.SetTool(new TcHatchDefinitionTool(Command));
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnInitialize(Command command)
        {
            command.DisabledHint = BoostDesignCommands.DefineHatchesCommand_DisabledToolTip;
            command.Hint = BoostDesignCommands.DefineHatchesCommand_ToolTip;
            command.Text = BoostDesignCommands.DefineHatchesCommand_Text;
            command.Image = BoostDesignCommands.HatchingCommand_Image;
            base.OnInitialize(command);
        }

        protected override void OnUpdate(Command command)
        {
            Command.IsEnabled = IsCommandEnabled; 
        }
    }
}
