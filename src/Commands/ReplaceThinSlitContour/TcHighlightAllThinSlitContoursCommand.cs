/*
 * Toggle button of the replace thin slit contour options that flips the view model's
 * HighlightAllContours flag. The view model holds the state, and the check mark only reflects it.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;

namespace Valdano.DradaRio.BoostDesign.Commands.ReplaceThinSlitContour
{
    /// <summary>
    /// Highlights all thin slit contours found with the current options when checked.
    /// </summary>
    public class TcHighlightAllThinSlitContoursCommand : TcReplaceThinSlitToolCommand
    {
        public TcHighlightAllThinSlitContoursCommand(TcReplaceThinSlitContourViewModel viewModel)
            : base(viewModel)
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Text = TD.HighlightAllThinSlitContoursCommand_Text;
            command.Hint = TD.HighlightAllThinSlitContoursCommand_ToolTip;
            // Initial check state comes from the flag, not from the command.
            command.IsChecked = ViewModel.HighlightAllContours;
            base.OnInitialize(command);
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // Inverting and then mirroring means that a true flag becomes false and the button is
            // unchecked in the same click.
            ViewModel.HighlightAllContours = !ViewModel.HighlightAllContours;
            command.IsChecked = ViewModel.HighlightAllContours;
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            // Enabled at all times; the check mark is refreshed from the flag on each update so it
            // cannot drift from the view model.
            command.IsEnabled = true;
            command.IsChecked = ViewModel.HighlightAllContours;
        }
    }
}
