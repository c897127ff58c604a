/*
 * Label command in the thickening tool's family that takes its tooltip and text from the layout
 * assistant's new-part-name label resources; it has no other behaviour.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    internal class TcThickenUpPartNameLabelCmd : TcThickenUpToolCommand
    {
        /// <summary>
        /// The GUID suffix gives every instance a distinct command name.
        /// </summary>
        public TcThickenUpPartNameLabelCmd()
            : base(string.Format("DEFINE_PART_PART_NAME_LABEL_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesignCommands.LayoutAssistantNewPartNameLabelCmd_ToolTip;
            command.Text = BoostDesignCommands.LayoutAssistantNewPartNameLabelCmd_Text;

            base.OnInitialize(command);
        }
    }
}
