/*
 * Label command placed beside the naming template input. It sets only its tooltip and text from
 * resources and has no image, execute or update logic.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Label for the name template input area.
    /// </summary>
    internal class TcThickenUpNamingTemplateLabelCmd : TcThickenUpToolCommand
    {
        /// <summary>
        /// The GUID suffix gives every instance a distinct command name.
        /// </summary>
        public TcThickenUpNamingTemplateLabelCmd()
            : base(string.Format("DEFINE_PART_NAMING_TEMPLATE_LABEL_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesignCommands.ThickenUpNamingTemplateLabelCmd_ToolTip;
            command.Text = BoostDesignCommands.ThickenUpNamingTemplateLabelCmd_Text;

            base.OnInitialize(command);
        }
    }
}
