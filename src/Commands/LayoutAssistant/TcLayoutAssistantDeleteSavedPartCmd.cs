/*
 * Checkbox-style command whose check mark mirrors the view model's DeleteSavedParts flag.
 * Executing it flips the flag. Each update copies the flag back into IsChecked, so the button
 * shows the view model's value even if that value changes elsewhere.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
    /// <summary>
    /// Toggle button for option deleting a copied part after using LayoutAssistant.
    /// </summary>
    internal class TcLayoutAssistantDeleteSavedPartCmd : TcLayoutAssistantToolCommand
    {
        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesignCommands.LayoutAssistantDeleteSavedPartCmd_ToolTip;
            command.Text = BoostDesignCommands.LayoutAssistantDeleteSavedPartCmd_Text;

            base.OnInitialize(command);
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // The assignment expression flips IsChecked first and stores that same new value in
            // the view model, so both agree at once, before the next update. Example: an unchecked
            // button (false) becomes true, and DeleteSavedParts becomes true.
            ViewModel.DeleteSavedParts = (command.IsChecked = !command.IsChecked);
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            command.IsChecked = ViewModel.DeleteSavedParts;
            base.OnUpdate(command);
        }
    }
}
