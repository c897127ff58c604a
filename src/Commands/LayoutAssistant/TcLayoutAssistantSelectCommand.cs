using SpaceClaim.Api.V16;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;
using System.Drawing;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
  /// <summary>
  /// Defines the Ribbon button used for selecting a selection mode.
  /// </summary>
  internal class TcLayoutAssistantSelectCommand : TcLayoutAssistantToolCommand
  {
    #region protected Methods

    /// <summary>Called when the command has been executed.</summary>
    /// <param name="command">The command being initialized.</param>
    /// <param name="context">The execution context.</param>
    /// <param name="buttonRect">The rectangle of the control in the Window.</param>
    protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
    {
      // Sets select mode on every click rather than toggling; a second click leaves it on.
      ViewModel.SelectMode = true;
      base.OnExecute(command, context, buttonRect);
    }

    /// <summary>Called when the command needs to initialize.</summary>
    /// <param name="command">The command being initialized.</param>
    protected override void OnInitialize(Command command)
    {

      command.Hint = TD.LayoutAssistantSelectCommand_ToolTip;
      command.Image = TD.LayoutAssistantSelectCommand_Image;
      command.Text = TD.LayoutAssistantSelectCommand_Text;

      base.OnInitialize(command);
    }

    /// <summary>Called when the command needs to update its state.</summary>
    /// <param name="command">The command being updated.</param>
    protected override void OnUpdate(Command command)
    {
      // The checked state mirrors SelectMode, so it clears when the view model turns the mode off.
      command.IsChecked = ViewModel.SelectMode;
      base.OnUpdate(command);
    }

    #endregion
  }
}
