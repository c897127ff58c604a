/*
 * Option-group command in the thickening tool's command family. It only sets its tooltip, image
 * and label text from the naming-group resources, and it adds no execute or update behaviour.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    internal class TcThickenUpNamingOptionGroupCmd : TcThickenUpToolCommand
    {
        /// <summary>
        /// The GUID suffix gives every instance a distinct command name.
        /// </summary>
        public TcThickenUpNamingOptionGroupCmd()
            : base(string.Format("DEFINE_PART_NAMING_OPTION_GROUP_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesignCommands.ThickenUpNamingOptionGroupCmd_ToolTip;
            command.Image = BoostDesignCommands.ThickenUpNamingOptionGroupCmd_Image;
            command.Text = BoostDesignCommands.ThickenUpNamingOptionGroupCmd_Text;

            base.OnInitialize(command);
        }
    }
}
