using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant
{
  /// <summary>
  /// Defines the new part's name textbox inside the option panel.
  /// </summary>
  internal class TcLayoutAssistantNewPartNameCmd : TcLayoutAssistantToolCommand
  {
    #region protected Methods

    /// <summary>Called when the command needs to initialize.</summary>
    /// <param name="command">The command being initialized.</param>
    protected override void OnInitialize(Command command)
    {
      // Keeps the view model's part name in step with every edit in the textbox, not only when the
      // panel refreshes.
      command.TextChanged += Command_TextChanged;

      base.OnInitialize(command);
    }

    /// <summary>Called when the command needs to update its state.</summary>
    /// <param name="command">The command being updated.</param>
    protected override void OnUpdate(Command command)
    {
      // Pushes the view model's name back into the textbox on each update, so a name set elsewhere
      // appears here; CanSetName alone decides editability.
      command.Text = ViewModel.NewPartName;
      command.IsEnabled = ViewModel.CanSetName;

      base.OnUpdate(command);
    }

    #endregion

    #region Private Methods

    private void Command_TextChanged(object sender, CommandTextChangedEventArgs e)
    {
      // Stores the raw text unvalidated; an empty string is passed through as is.
      ViewModel.NewPartName = e.NewValue;
    }

    #endregion
  }
}
