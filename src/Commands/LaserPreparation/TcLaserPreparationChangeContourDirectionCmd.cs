using SpaceClaim.Api.V16;
using System.Drawing;

namespace Valdano.DradaRio.BoostDesign.Commands.LaserPreparation {
  /// <summary>
  /// The command to inspect the contour direction of a contour element.
  /// </summary>
  public class TcLaserPreparationChangeContourDirectionCmd : TcLaserPreparationBaseCmd {
    #region public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TcLaserPreparationChangeContourDirectionCmd"/> class.
    /// </summary>
    /// <param name="name">The name of the command.</param>
    /// <param name="text">The displayed text of the command.</param>
    /// <param name="image">The image of the command.</param>
    /// <param name="hint">The hint of the command.</param>
    public TcLaserPreparationChangeContourDirectionCmd(string name, string text, Image image, string hint) : base(name, text, image, hint) {

    }

    /// <summary>Called when the command has been executed.</summary>
    /// <param name="command">The command being initialized.</param>
    /// <param name="context">The execution context.</param>
    /// <param name="buttonRect">The rectangle of the control in the Window.</param>
    protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect) {
      // Makes this command the only checked one and, with the tool active, switches the tool to
      // contour orientation mode.
      HandleEnableDisable();
    }
    #endregion
  }
}
