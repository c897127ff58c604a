/*
 * Toggle button of the replace thin slit contour options that flips the view model's
 * EnableRectangularContours flag. The button's check mark is set from that flag at initialization,
 * after each click and on each update.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;

namespace Valdano.DradaRio.BoostDesign.Commands.ReplaceThinSlitContour
{
    /// <summary>
    /// Replaces rectangular thin slit contours when checked.
    /// </summary>
    public class TcEnableRectangularContourOptionCommand : TcReplaceThinSlitToolCommand
    {
        public TcEnableRectangularContourOptionCommand(TcReplaceThinSlitContourViewModel viewModel)
            : base(viewModel)
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Text = TD.EnableRectangularContourCmd_Text;
            command.Hint = TD.EnableRectangularContourCmd_ToolTip;
            // A flag already set in the view model shows checked from the start.
            command.IsChecked = ViewModel.EnableRectangularContours;
            base.OnInitialize(command);
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // The flag is inverted before it is copied, so one click from true gives false and an
            // unchecked button.
            ViewModel.EnableRectangularContours = !ViewModel.EnableRectangularContours;
            command.IsChecked = ViewModel.EnableRectangularContours;
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            // The button never disables, and the check mark follows the flag even when something
            // other than a click changes it.
            command.IsEnabled = true;
            command.IsChecked = ViewModel.EnableRectangularContours;
        }
    }
}
