/*
 * Button that asks the thickening view model to reduce the active window's selection. It uses the
 * layout assistant's selection-reducer resources for its tooltip, disabled tooltip, image and
 * text. Each update enables it when any selected object's master is a DesignFace or a DesignEdge.
 * This differs from the face-or-curve rule used by the expand and complete buttons.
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
    /// Reduces selection to smaller set.
    /// </summary>
    internal class TcThickenupReduceSelectionCmd : TcThickenUpToolCommand
    {
        public TcThickenupReduceSelectionCmd()
            : base(string.Format("DEFINE_PART_REDUCE_SELECTION_CMD_{0}", System.Guid.NewGuid()))
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // Passing false asks the view model to reduce rather than expand. If ViewModel is null
            // nothing happens, but the base handler still runs.
            ViewModel?.ExpandOrReduce(Window.ActiveWindow.ActiveContext.Selection, false);

            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnInitialize(Command command)
        {
            command.DisabledHint = BoostDesignCommands.LayoutAssistantSelectionReducerCmd_DisabledToolTip;
            command.Hint = BoostDesignCommands.LayoutAssistantSelectionReducerCmd_ToolTip;
            command.Image = BoostDesignCommands.LayoutAssistantSelectionReducerCmd_Image;
            command.Text = BoostDesignCommands.LayoutAssistantSelectionReducerCmd_Text;

            base.OnInitialize(command);
        }

        protected override void OnUpdate(Command command)
        {
            // With no active window, IsEnabled is not assigned here and keeps whatever value it
            // had before.
            if (Window.ActiveWindow != null)
            {
                // Each selected object is mapped to its master first, so the type test below
                // checks the underlying design object.
                List<DocObject> reducable =
                    Window.ActiveWindow.ActiveContext.Selection.Select(
                        docObject => docObject.Master).ToList();
                // Example: two curves give false, while a curve plus an edge gives true; an empty
                // selection also gives false.
                command.IsEnabled = reducable.Any(
                    docObject => docObject is DesignFace || docObject is DesignEdge);
            }

            base.OnUpdate(command);
        }
    }
}
