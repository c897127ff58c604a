using SpaceClaim.Api.V16;
using System.Drawing;

namespace Valdano.DradaRio.BoostDesign.Commands.LaserPreparation {
  /// <summary>
  /// The command to change the start position of a contour.
  /// </summary>
  public class TcLaserPreparationChangeStartPositionCmd : TcLaserPreparationBaseCmd {
    #region public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TcLaserPreparationChangeStartPositionCmd"/> class.
    /// </summary>
    /// <param name="commandName">Name of the command.</param>
    public TcLaserPreparationChangeStartPositionCmd(string commandName) : base(commandName) {
    }

    /// <summary>Called when the command has been executed.</summary>
    /// <param name="command">The command being initialized.</param>
    /// <param name="context">The execution context.</param>
    /// <param name="buttonRect">The rectangle of the control in the Window.</param>
    protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect) {
      // Makes this command the only checked one and, with the tool active, switches the tool to
      // start position mode.
      HandleEnableDisable();
    }
    #endregion
  }
}
