/*
 * Toggle button for the view model's EnableThickenup flag. Executing it inverts the flag, and each
 * update sets the check mark from it. The button's state therefore always comes from the view
 * model rather than being stored on the command.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Enable or disable thickenup in ThickenUpTool.
    /// </summary>
    internal class TcThickenUpOptionEnableThickenUpCmd : TcThickenUpToolCommand
    {
        /// <summary>
        /// The GUID suffix gives every instance a distinct command name.
        /// </summary>
        public TcThickenUpOptionEnableThickenUpCmd()
            : base(string.Format("DEFINE_PART_OPTION_ENABLE_THICKENUP_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Image = BoostDesignCommands.ThickenUpOptionEnableThickenUpCmd_Image;
            command.Text = BoostDesignCommands.ThickenUpOptionEnableThickenUpCmd_Text;
            command.Hint = BoostDesignCommands.ThickenUpOptionEnableThickenUpCmd_ToolTip;

            base.OnInitialize(command);
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // Only the view model changes here; the check mark catches up when OnUpdate next runs.
            ViewModel.EnableThickenup = !ViewModel.EnableThickenup;

            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            // Because IsChecked is overwritten on each update, the view model's value wins over
            // any state the button held.
            command.IsChecked = ViewModel.EnableThickenup;

            base.OnUpdate(command);
        }
    }
}
