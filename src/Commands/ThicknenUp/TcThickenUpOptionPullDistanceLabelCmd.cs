/*
 * Label command placed beside the pull distance input field. It only sets its tooltip and text
 * from resources and has no execute or update logic.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Label for pull distance option input field.
    /// </summary>
    internal class TcThickenUpOptionPullDistanceLabelCmd : TcThickenUpToolCommand
    {
        /// <summary>
        /// The GUID suffix gives every instance a distinct command name.
        /// </summary>
        public TcThickenUpOptionPullDistanceLabelCmd()
            : base(string.Format("DEFINE_PART_OPTION_PULL_DISTANCE_LABEL_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesignCommands.ThickenUpOptionPullDistanceLabelCmd_ToolTip;
            command.Text = BoostDesignCommands.ThickenUpOptionPullDistanceLabelCmd_Text;

            base.OnInitialize(command);
        }
    }
}
