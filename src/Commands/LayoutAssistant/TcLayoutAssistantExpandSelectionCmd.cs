/*
 * Button that hands the active window's current selection to the layout assistant view model for
 * expansion. It sets its tooltip, disabled tooltip, image and label from resources. It is enabled
 * only while a window is active and the view model reports CanExpandOrReduce.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
    /// <summary>
    /// Command for Layout assistant tool. Represents the TOG command for expanding selection to defable parts.
    /// </summary>
    internal class TcLayoutAssistantExpandSelectionCmd : TcLayoutAssistantToolCommand
    {
        protected override void OnInitialize(Command command)
        {
            command.DisabledHint = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_DisabledToolTip;
            command.Hint = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_ToolTip;
            command.Image = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_Image;
            command.Text = BoostDesignCommands.LayoutAssistantExpandSelectionCmd_Text;

            base.OnInitialize(command);
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // ToList copies the selection into a new list, so the view model gets a snapshot
            // rather than the window's own collection.
            List<IDocObject> selection = Window.ActiveWindow.ActiveContext.Selection.ToList();
            // With nothing selected the view model is not called at all.
            if (selection.Any())
            {
                ViewModel.ExpandSelection(selection);
            }
        }

        protected override void OnUpdate(Command command)
        {
            // ActiveWindow is tested first, so with no active window the view model's flag is
            // never consulted.
            command.IsEnabled = Window.ActiveWindow != null && ViewModel.CanExpandOrReduce;
            base.OnUpdate(command);
        }
    }
}
