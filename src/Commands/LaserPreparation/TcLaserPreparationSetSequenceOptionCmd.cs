using SpaceClaim.Api.V16;
using System.Drawing;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign.Commands.LaserPreparation {
  /// <summary>
  /// Checkbox command to activate the sequence tool.
  /// </summary>
  public class TcLaserPreparationSetSequenceOptionCmd : TcLaserPreparationBaseCmd {
    #region public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TcLaserPreparationSetSequenceOptionCmd"/> class.
    /// </summary>
    /// <param name="commandName">Name of the command.</param>
    public TcLaserPreparationSetSequenceOptionCmd(string commandName) : base(commandName) {
    }

    /// <summary>Called when the command has been executed.</summary>
    /// <param name="command">The command being initialized.</param>
    /// <param name="context">The execution context.</param>
    /// <param name="buttonRect">The rectangle of the control in the Window.</param>
    protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect) {
      // Toggles the checkbox; only unchecking has an effect below.
      command.IsChecked = !command.IsChecked;

      if (command.IsChecked == false) {
        // The sequence number never drops below 1; unchecking at 1 leaves it unchanged. No tool
        // null check is made here.
        if (LaserPreparationTool.DataContext.SequenceNumber > 1) {
          LaserPreparationTool.DataContext.SequenceNumber -= 1;
        }
      }
    }
    #endregion
  }
}
