/*
 * Plain label placed before the maximum contour width field. It only sets its text and hint at
 * initialization and has no execute or update handling of its own.
 */
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;

namespace Valdano.DradaRio.BoostDesign.Commands.ReplaceThinSlitContour
{
    /// <summary>
    /// Label in front of the maximum contour width field.
    /// </summary>
    public class TcReplaceThinSlitLabelsCommand : TcReplaceThinSlitToolCommand
    {
        public TcReplaceThinSlitLabelsCommand(TcReplaceThinSlitContourViewModel viewModel)
            : base(viewModel)
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Text = TD.SetMaxContourWidthLabelCmd_Text;
            // Same tooltip resource as the width field, so the label and the field show one hint.
            command.Hint = TD.SetMaxContourWidthLabelCmd_ToolTip;
            base.OnInitialize(command);
        }
    }
}
