/*
 * Label command placed beside the apply-material input field. It only sets its tooltip and text
 * from resources and has no execute or update logic.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Label for apply material option input field.
    /// </summary>
    internal class TcThickenUpOptionApplyMaterialLabelCmd : TcThickenUpToolCommand
    {
        /// <summary>
        /// The GUID suffix gives every instance a distinct command name.
        /// </summary>
        public TcThickenUpOptionApplyMaterialLabelCmd()
            : base(string.Format("DEFINE_PART_OPTION_APPLY_MATERIAL_LABEL_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesignCommands.ThickenUpOptionApplyMaterialLabelCmd_ToolTip;
            command.Text = BoostDesignCommands.ThickenUpOptionApplyMaterialLabelCmd_Text;

            base.OnInitialize(command);
        }
    }
}
