using SpaceClaim.Api.V16;
using System.Drawing;

namespace Valdano.DradaRio.BoostDesign.Commands.LaserPreparation {
  /// <summary>
  /// The interactive command for selecting the reference element.
  /// </summary>
  public class TcLaserPreparationSelectReferenceElementCmd : TcLaserPreparationBaseCmd {
    #region public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TcLaserPreparationSelectReferenceElementCmd"/> class.
    /// </summary>
    /// <param name="commandName">Name of the command.</param>
    public TcLaserPreparationSelectReferenceElementCmd(string commandName) : base(commandName) {
    }

    /// <summary>Called when the command has been executed.</summary>
    /// <param name="command">The command being initialized.</param>
    /// <param name="context">The execution context.</param>
    /// <param name="buttonRect">The rectangle of the control in the Window.</param>
    protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect) {
      // Makes this command checked; with the tool active it uses the edit sequence mode flags.
      HandleEnableDisable();
    }
    #endregion
  }
}
