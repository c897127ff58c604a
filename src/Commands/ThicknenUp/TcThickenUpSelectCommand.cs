/*
 * Button that switches the thickening view model into selection mode. Executing it sets SelectMode
 * to true and never sets it back to false. Each update shows the button checked while SelectMode
 * is on.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Activates the selection mode of the ThickenUpTool.
    /// </summary>
    internal class TcThickenUpSelectCommand : TcThickenUpToolCommand
    {
        public TcThickenUpSelectCommand()
            : base(string.Format("DEFINE_PART_SELECT_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // Clicking again while the button is already checked leaves SelectMode true; this
            // command cannot switch the mode off.
            ViewModel.SelectMode = true;
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesignCommands.ThickenUpSelectCommand_ToolTip;
            command.Image = BoostDesignCommands.ThickenUpSelectCommand_Image;
            command.Text = BoostDesignCommands.ThickenUpSelectCommand_Text;

            base.OnInitialize(command);
        }

        protected override void OnUpdate(Command command)
        {
            // The check mark follows the view model, so SelectMode changes made elsewhere also
            // show here.
            command.IsChecked = ViewModel.SelectMode;
            base.OnUpdate(command);
        }
    }
}
