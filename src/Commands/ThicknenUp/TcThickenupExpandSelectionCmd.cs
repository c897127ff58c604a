/*
 * Button that asks the thickening view model to expand the active window's selection. It reuses
 * the layout assistant's expand-selection tooltip, disabled tooltip, image and text. It is enabled
 * under the same rule as the completion button: at least one selected object's master must be a
 * DesignFace or a DesignCurve.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.ThicknenUp
{
    /// <summary>
    /// Expands the selection to all connected parts.
    /// </summary>
    internal class TcThickenupExpandSelectionCmd : TcThickenUpToolCommand
    {
        public TcThickenupExpandSelectionCmd()
            : base(string.Format("DEFINE_PART_EXPAND_SELECTION_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // When no view model is assigned, the null-conditional call skips the expansion, but
            // the base handler below still runs.
            ViewModel?.ExpandSelection(Window.ActiveWindow.ActiveContext.Selection);

            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnInitialize(Command command)
        {
            command.DisabledHint = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_DisabledToolTip;
            command.Hint = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_ToolTip;
            command.Image = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_Image;
            command.Text = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_Text;

            base.OnInitialize(command);
        }

        protected override void OnUpdate(Command command)
        {
            // The button defaults to disabled, so having no active window or an empty selection
            // needs no extra branch.
            command.IsEnabled = false;

            if (Window.ActiveWindow != null)
            {
                ICollection<IDocObject> selection = Window.ActiveWindow.ActiveContext.Selection;
                if (selection.Any())
                {
                    // Example: a face plus a body enables the button; edges alone leave it
                    // disabled.
                    command.IsEnabled = selection.Any(
                        docObject => docObject.Master is DesignFace || docObject.Master is DesignCurve);
                }
            }

            base.OnUpdate(command);
        }
    }
}
