using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands.LaserPreparation {
  /// <summary>
  /// Label command for the option panel of the laser preparation tool.
  /// </summary>
  public class TcLaserPreparationSetOptionLabelCmd : TcLaserPreparationBaseCmd {
    #region public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TcLaserPreparationSetOptionLabelCmd"/> class.
    /// </summary>
    /// <param name="commandName">Name of the command.</param>
    public TcLaserPreparationSetOptionLabelCmd(string commandName) : base(commandName) {
    }
    #endregion
  }
}
