using SpaceClaim.Api.V16;
using System.Drawing;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
  /// <summary>
  /// Toggles its own checked state; nothing here reads it, so consumers must query the command.
  /// </summary>
  internal class TcLayoutAssistantSelectNestedCmd : TcLayoutAssistantToolCommand
  {
    #region protected Methods

    /// <summary>Called when the command has been executed.</summary>
    /// <param name="command">The command being initialized.</param>
    /// <param name="context">The execution context.</param>
    /// <param name="buttonRect">The rectangle of the control in the Window.</param>
    protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
    {
      // Flips the command's checked state directly instead of storing it in the view model.
      command.IsChecked = !command.IsChecked;
      base.OnExecute(command, context, buttonRect);
    }

    #endregion
  }
}
