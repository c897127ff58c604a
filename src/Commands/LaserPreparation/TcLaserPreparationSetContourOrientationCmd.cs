using SpaceClaim.Api.V16;
using System.Collections.Generic;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.Commands.LaserPreparation {
  /// <summary>
  /// Combobox command to change the current contour orientation.
  /// </summary>
  public class TcLaserPreparationSetContourOrientationCmd : TcLaserPreparationBaseCmd {
    #region private members

    /// <summary>
    /// The contour orientation enums converted to string representation.
    /// </summary>
    private List<string> mContourOrientations = new List<string> {
      TeLaserContourElementOrientation.CLOCKWISE.ConvertToLocalizedString(),
      TeLaserContourElementOrientation.COUNTER_CLOCKWISE.ConvertToLocalizedString()
    };

    #endregion

    #region public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TcLaserPreparationSetContourOrientationCmd"/> class.
    /// </summary>
    /// <param name="commandName">Name of the command.</param>
    public TcLaserPreparationSetContourOrientationCmd(string commandName) : base(commandName) {
    }
    #endregion

    #region protected overrides

    /// <summary>
    /// sets the contourOrientation dropdown state.
    /// </summary>
    /// <param name="command">The command being updated.</param>
    protected override void OnUpdate(Command command) {
      // Without the active tool the combo box keeps its previous state.
      TcLaserPreparationTool tool = LaserPreparationTool;
      if (tool != null) {
        string currentContourOrientation = tool.DataContext.ContourDirection.ConvertToLocalizedString();
        // The item order follows the list, clockwise first; if no localized string matches,
        // IndexOf returns -1.
        int selected = mContourOrientations.IndexOf(currentContourOrientation);
        ComboBoxState state = ComboBoxState.CreateFixed(mContourOrientations, selected);
        // Rebuilt on every update, so the selection always reflects the tool's current direction.
        command.ControlState = state;
      }
    }

    /// <summary>
    /// Hook up the text changed event handler.
    /// </summary>
    /// <param name="command">The command being initialized.</param>
    protected override void OnInitialize(Command command) {
      // Doesn't call the base initializer, so it adds only this handler.
      command.TextChanged += OnTextChanged;
    }

    /// <summary>
    /// sets the contour direction.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="CommandTextChangedEventArgs"/>.</param>
    private void OnTextChanged(object sender, CommandTextChangedEventArgs e) {
      TcLaserPreparationTool tool = LaserPreparationTool;
      if (tool != null) {
        // Parses the shown localized text back to the enum, so it must match the strings in the
        // list exactly.
        TeLaserContourElementOrientation changedDirection = e.NewValue.ConvertFromLocalizedString<TeLaserContourElementOrientation>();
        tool.DataContext.ContourDirection = changedDirection;
      }
    }
    #endregion
  }
}
