/*
 * Ribbon command that completes the layout assistant's current assignment. Executing it asks the
 * view model to copy to the part and then runs the base handler. Each update enables it only while
 * the view model's CanCompleteOperation is true.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
    /// <summary>
    /// Command for Layout assistant tool. Represents the TOG command for completing the current assignment.
    /// </summary>
    internal class TcLayoutAssistantCompleteCmd : TcLayoutAssistantToolCommand
    {
        protected override void OnInitialize(Command command)
        {
            command.Image = BoostDesignCommands.LayoutAssistantCompleteCmd_Image;
            base.OnInitialize(command);
        }

        protected override void OnExecute(Command command, ExecutionContext context,
            System.Drawing.Rectangle buttonRect)
        {
            ViewModel.CopyToPart();
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            // Enablement is read from the view model on every update, so no event wiring is needed
            // here.
            command.IsEnabled = ViewModel.CanCompleteOperation;
            base.OnUpdate(command);
        }
    }
}
