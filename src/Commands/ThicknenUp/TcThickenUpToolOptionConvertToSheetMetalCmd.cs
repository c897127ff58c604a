/*
 * Toggle button for whether the thickening produces a part with a sheet metal aspect. Executing it
 * reads the view model's EnableSheetmetalAspect and writes back the inverse. Each update mirrors
 * that flag into the check mark, so the button never holds state of its own.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp

{
    /// <summary>
    /// Command for selecting whether part should be generated as part with sheetmetal aspect.
    /// </summary>
    internal class TcThickenUpToolOptionConvertToSheetMetalCmd : TcThickenUpToolCommand
    {
        /// <summary>
        /// The GUID suffix gives every instance a distinct command name.
        /// </summary>
        public TcThickenUpToolOptionConvertToSheetMetalCmd()
            : base(string.Format("DEFINE_PART_CONVERT_TO_SHEETMETAL_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Image = BoostDesignCommands.ThickenUpToolOptionConvertToSheetMetalCmd_Image;
            command.Text = BoostDesignCommands.ThickenUpToolOptionConvertToSheetMetalCmd_Text;
            command.Hint = BoostDesignCommands.ThickenUpToolOptionConvertToSheetMetalCmd_ToolTip;

            base.OnInitialize(command);
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // The current value is read once and its inverse is written, so each click makes
            // exactly one flip: true becomes false, and false becomes true.
            bool isEnabled = ViewModel.EnableSheetmetalAspect;
            ViewModel.EnableSheetmetalAspect = !isEnabled;
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            // The check mark is rebuilt from the view model on every update.
            command.IsChecked = ViewModel.EnableSheetmetalAspect;

            base.OnUpdate(command);
        }
    }
}
