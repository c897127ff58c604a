/*
 * Option-group command in the thickening tool's command family. It only sets its tooltip, image
 * and label text from resources, and it adds no execute or update behaviour of its own.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    internal class TcThickenUpConvertOptionGroupCmd : TcThickenUpToolCommand
    {
        /// <summary>
        /// The GUID suffix gives every instance a distinct command name.
        /// </summary>
        public TcThickenUpConvertOptionGroupCmd()
            : base(string.Format("DEFINE_PART_CONVERT_OPTION_GROUP_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesignCommands.ThickenUpConvertOptionGroupCmd_ToolTip;
            command.Image = BoostDesignCommands.ThickenUpConvertOptionGroupCmd_Image;
            command.Text = BoostDesignCommands.ThickenUpConvertOptionGroupCmd_Text;

            base.OnInitialize(command);
        }
    }
}
