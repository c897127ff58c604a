using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.BoostDesign.Tools;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;

namespace Valdano.DradaRio.BoostDesign.Commands.ReplaceThinSlitContour
{
    /// <summary>
    /// Field for the maximum width of a thin slit contour, shown and read in the user's length unit.
    /// </summary>
    public class TcSetMaxThinSlitWidthCommand : TcReplaceThinSlitToolCommand
    {
        public TcSetMaxThinSlitWidthCommand(TcReplaceThinSlitContourViewModel viewModel)
            : base(viewModel)
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Hint = TD.SetMaxContourWidthLabelCmd_ToolTip;
            command.Text = new TcLength(ViewModel.MaxWidth).ConvertToUserUnit();
            command.TextChanged += OnTextChanged;
            base.OnInitialize(command);
        }

        private void OnTextChanged(object sender, CommandTextChangedEventArgs e)
        {
            TcLength length;
            TcLength.TryParseLength(e.NewValue, out length);
            // Input that is no length, or no positive one, is reverted to the previous text.
            if (length == null || length.Value <= 0)
            {
                Command.Text = e.OldValue;
                return;
            }

            ViewModel.MaxWidth = length.Value;
        }
    }
}
