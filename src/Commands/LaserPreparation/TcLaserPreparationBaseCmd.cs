using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using System.Collections.Generic;
using System.Drawing;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign.Commands.LaserPreparation {
  /// <summary>
  /// This class provides the base functinallity for the LaserPreparation commands.
  /// </summary>
  public abstract class TcLaserPreparationBaseCmd : CommandCapsule {
    #region protected Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TcLaserPreparationBaseCmd"/> class.
    /// </summary>
    /// <param name="commandName">Name of the command.</param>
    protected TcLaserPreparationBaseCmd(string commandName) : base(commandName) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TcLaserPreparationBaseCmd"/> class.
    /// </summary>
    /// <param name="name">The name of the command.</param>
    /// <param name="text">The displayed text of the command.</param>
    protected TcLaserPreparationBaseCmd(string name, string text) : base(name, text) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TcLaserPreparationBaseCmd"/> class.
    /// </summary>
    /// <param name="name">The name of the command.</param>
    /// <param name="text">The displayed text of the command.</param>
    /// <param name="image">The image of the command.</param>
    /// <param name="hint">The hint of the command.</param>
    protected TcLaserPreparationBaseCmd(string name, string text, Image image, string hint) : base(name, text, image, hint) {
    }

    #endregion

    #region protected properties

    #endregion

    #region protected Methods

    /// <summary>
    /// Handles command de/activation.
    /// </summary>
    protected virtual void HandleEnableDisable() {
      // Get Commands
      Command ChangeStartPositionCommand = Command.GetCommand("LaserPreparationChangeStartPositionCmd");
      // Looked up by name; these strings must match the names the commands are registered under.
      Command EditSequenceCommand = Command.GetCommand("LaserPreparationEditSequenceCmd");
      Command DeleteFormSequenceCommand = Command.GetCommand("LaserPreparationDeleteFromSequenceCmd");
      Command SelectReferenceElementCommand = Command.GetCommand("LaserPreparationSelectReferenceElementCmd");
      Command ChangeContourOrientationCommand = Command.GetCommand("LaserPreparationChangeContourOrientationCmd");

      // Uncheck commands
      List<Command> commands = new List<Command>();
      commands.Add(ChangeStartPositionCommand);
      commands.Add(EditSequenceCommand);
      commands.Add(DeleteFormSequenceCommand);
      commands.Add(SelectReferenceElementCommand);
      commands.Add(ChangeContourOrientationCommand);

      // Leaves only the executing command checked, making the five commands act as a mutually
      // exclusive group.
      foreach (Command cmd in commands) {
        cmd.IsChecked = base.Command.Equals(cmd);
      }

      // The tool is null unless the laser preparation tool is the active tool; then only the check
      // marks change.
      TcLaserPreparationTool LaserPreparationTool = TcLaserPreparationBaseCmd.LaserPreparationTool;
      if (LaserPreparationTool != null) {
        // command active, so tool should be allowed to do something
        if (base.Command.Name.Equals("LaserPreparationSelectReferenceElementCmd")) {
          // Selecting a reference element shares the edit-sequence mode, so IsEditSequence is set
          // true here as well.
          LaserPreparationTool.DataContext.IsChangeStartPosition = false;
          LaserPreparationTool.DataContext.IsEditSequence = true;
          LaserPreparationTool.DataContext.DeleteFromSequence = false;
          LaserPreparationTool.DataContext.ChangeContourOrientation = false;
        }
        else if (base.Command.Name.Equals("LaserPreparationEditSequenceCmd")) {
          // Each branch sets all four flags so exactly one mode stays active after a switch.
          LaserPreparationTool.DataContext.IsEditSequence = true;
          LaserPreparationTool.DataContext.IsChangeStartPosition = false;
          LaserPreparationTool.DataContext.DeleteFromSequence = false;
          LaserPreparationTool.DataContext.ChangeContourOrientation = false;
        }
        else if (base.Command.Name.Equals("LaserPreparationChangeStartPositionCmd")) {
          LaserPreparationTool.DataContext.IsChangeStartPosition = true;
          LaserPreparationTool.DataContext.IsEditSequence = false;
          LaserPreparationTool.DataContext.DeleteFromSequence = false;
          LaserPreparationTool.DataContext.ChangeContourOrientation = false;
        }
        else if (base.Command.Name.Equals("LaserPreparationDeleteFromSequenceCmd")) {
          LaserPreparationTool.DataContext.DeleteFromSequence = true;
          LaserPreparationTool.DataContext.IsChangeStartPosition = false;
          LaserPreparationTool.DataContext.IsEditSequence = false;
          LaserPreparationTool.DataContext.ChangeContourOrientation = false;
        }
        else if (base.Command.Name.Equals("LaserPreparationChangeContourOrientationCmd")) {
          LaserPreparationTool.DataContext.ChangeContourOrientation = true;
          LaserPreparationTool.DataContext.DeleteFromSequence = false;
          LaserPreparationTool.DataContext.IsChangeStartPosition = false;
          LaserPreparationTool.DataContext.IsEditSequence = false;
        }
      }
      // Runs even without an active tool so the option panel redraws with the new check marks.
      ForceOptionPanelRefresh();
    }

    /// <summary>
    /// Pseudo hack to force the refresh of the option panel. 
    /// </summary>
    protected void ForceOptionPanelRefresh() {
      // Assigning an empty text and then the old label forces the panel to repaint; setting the
      // same value alone may not.
      Command optionGroupText = Command.GetCommand("LaserPreparationOptionGroupCmd");
      string label = optionGroupText.Text;
      optionGroupText.Text = string.Empty;
      optionGroupText.Text = label;
    }

    #endregion

    #region Protected internal static properties

    /// <summary>
    /// Gets a reference to the LaserPreparation tool if they are the current tool otherwise a null.
    /// </summary>
    /// <value>
    /// The LaserPreparation tool.
    /// </value>
    protected internal static TcLaserPreparationTool LaserPreparationTool {
      // Returns null when there is no window, no active tool, or the active tool is of another
      // type.
      get {
        Window window = Window.ActiveWindow;
        if (window != null && window.ActiveTool != null) {
          return window.ActiveTool as TcLaserPreparationTool;
        }
        return null;
      }
    }

    #endregion
  }
}
