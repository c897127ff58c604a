/*
 * Toggle button of the replace thin slit contour options that flips the view model's
 * EnableOblongContours flag. The check mark is always copied from that flag and never kept on its
 * own.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;

namespace Valdano.DradaRio.BoostDesign.Commands.ReplaceThinSlitContour
{
    /// <summary>
    /// Replaces oblong thin slit contours when checked.
    /// </summary>
    public class TcEnableOblongContourOptionCommand : TcReplaceThinSlitToolCommand
    {
        public TcEnableOblongContourOptionCommand(TcReplaceThinSlitContourViewModel viewModel)
            : base(viewModel)
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Text = TD.EnableOblongContourCmd_Text;
            command.Hint = TD.EnableOblongContourCmd_ToolTip;
            // Start with the check mark the view model already holds.
            command.IsChecked = ViewModel.EnableOblongContours;
            base.OnInitialize(command);
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // Flip first, then mirror, so a flag that was false becomes true and the button shows
            // checked at once.
            ViewModel.EnableOblongContours = !ViewModel.EnableOblongContours;
            command.IsChecked = ViewModel.EnableOblongContours;
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            // Always enabled; re-reading the flag on every update keeps the check mark right when
            // the view model is changed elsewhere.
            command.IsEnabled = true;
            command.IsChecked = ViewModel.EnableOblongContours;
        }
    }
}
