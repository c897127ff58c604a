/*
 * Option group of the replace thin slit contour tool. It sets only the group's caption and image;
 * its base class gives every instance a fresh GUID name.
 */
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;

namespace Valdano.DradaRio.BoostDesign.Commands.ReplaceThinSlitContour
{
    /// <summary>
    /// Group of the replace thin slit contour options.
    /// </summary>
    public class TcReplaceThinSlitOptionsGroupCmd : TcReplaceThinSlitToolCommand
    {
        public TcReplaceThinSlitOptionsGroupCmd(TcReplaceThinSlitContourViewModel viewModel)
            : base(viewModel)
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Text = TD.ReplaceThinSlitOptionsGroupCmd_Text;
            // The group has an image but no hint.
            command.Image = TD.ReplaceThinSlitOptionsGroupCmd_Image;
            base.OnInitialize(command);
        }
    }
}
