using SpaceClaim.Api.V16;
using System.Drawing;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
  /// <summary>
  /// Checkbox in the option panel that toggles whether the result is saved to multiple parts.
  /// </summary>
  internal class TcLayoutAssistantSaveToMultiplePartsCmd : TcLayoutAssistantToolCommand
  {
    #region protected Methods

    /// <summary>Called when the command needs to initialize.</summary>
    /// <param name="command">The command being initialized.</param>
    protected override void OnInitialize(Command command)
    {
      command.Hint = TD.LayoutAssistantSaveToMultiplePartsCmd_ToolTip;
      command.Text = TD.LayoutAssistantSaveToMultiplePartsCmd_Text;

      base.OnInitialize(command);
    }

    /// <summary>Called when the command has been executed.</summary>
    /// <param name="command">The command being initialized.</param>
    /// <param name="context">The execution context.</param>
    /// <param name="buttonRect">The rectangle of the control in the Window.</param>
    protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
    {
      // Toggles the view model flag rather than the command, so OnUpdate remains the single source
      // of the checked state.
      ViewModel.SaveToMultipleParts = !ViewModel.SaveToMultipleParts;
      base.OnExecute(command, context, buttonRect);
    }

    /// <summary>Called when the command needs to update its state.</summary>
    /// <param name="command">The command being updated.</param>
    protected override void OnUpdate(Command command)
    {
      // Reads the flag back each update so the checkbox matches the view model even if it changes
      // elsewhere.
      command.IsChecked = ViewModel.SaveToMultipleParts;
      base.OnUpdate(command);
    }

    #endregion
  }
}
