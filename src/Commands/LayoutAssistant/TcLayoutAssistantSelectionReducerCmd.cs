using SpaceClaim.Api.V16;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;
using System.Linq;
using System.Drawing;
using Valdano.DradaRio.AppFW.ViewManagement;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
  /// <summary>
  /// Ribbon button that reduces the current selection through the view model; the second argument
  /// false selects reduction.
  /// </summary>
  internal class TcLayoutAssistantSelectionReducerCmd : TcLayoutAssistantToolCommand
  {
    #region protected Methods

    /// <summary>Called when the command needs to initialize.</summary>
    /// <param name="command">The command being initialized.</param>
    protected override void OnInitialize(Command command)
    {
      command.DisabledHint = TD.LayoutAssistantSelectionReducerCmd_DisabledToolTip;
      command.Hint = TD.LayoutAssistantSelectionReducerCmd_ToolTip;
      command.Image = TD.LayoutAssistantSelectionReducerCmd_Image;
      command.Text = TD.LayoutAssistantSelectionReducerCmd_Text;

      base.OnInitialize(command);
    }

    /// <summary>Called when the command has been executed.</summary>
    /// <param name="command">The command being initialized.</param>
    /// <param name="context">The execution context.</param>
    /// <param name="buttonRect">The rectangle of the control in the Window.</param>
    protected override void OnExecute(
      Command command,
      ExecutionContext context,
      Rectangle buttonRect)
    {
      // An empty selection skips the view model call, so reducing nothing is a no-op.
      if (Window.ActiveWindow.ActiveContext.Selection.Any())
      {
        ViewModel.ExpandOrReduce(Window.ActiveWindow.ActiveContext.Selection, false);
      }
      
      base.OnExecute(command, context, buttonRect);
    }

    /// <summary>Called when the command needs to update its state.</summary>
    /// <param name="command">The command being updated.</param>
    protected override void OnUpdate(Command command)
    {
      // Enabled only when the tool-guide helper allows it and the view model reports that expand
      // or reduce is possible.
      command.IsEnabled = Tc2DProcessingCommandsHelper.HandleLayoutAssistantToolGuidesEnableState()
                          && ViewModel.CanExpandOrReduce;
      base.OnUpdate(command);
    }

    #endregion
  }
}
