using SpaceClaim.Api.V16;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
  /// <summary>
  /// Defines the the new part's name label inside the option panel.
  /// </summary>
  internal class TcLayoutAssistantNewPartNameLabelCmd : TcLayoutAssistantToolCommand
  {
    #region protected Methods

    /// <summary>Called when the command needs to initialize.</summary>
    /// <param name="command">The command being initialized.</param>
    protected override void OnInitialize(Command command)
    {
      // Label only: it sets hint and text and has no execute or update logic of its own.
      command.Hint = TD.LayoutAssistantNewPartNameLabelCmd_ToolTip;
      command.Text = TD.LayoutAssistantNewPartNameLabelCmd_Text;

      base.OnInitialize(command);
    }

    #endregion
  }
}
