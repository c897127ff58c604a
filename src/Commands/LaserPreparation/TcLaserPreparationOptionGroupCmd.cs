using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands.LaserPreparation {
  /// <summary>
  /// Commands which handles the option panel, nothing to do at the moment.
  /// </summary>
  public class TcLaserPreparationOptionGroupCmd : TcLaserPreparationBaseCmd {
    #region public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TcLaserPreparationOptionGroupCmd"/> class.
    /// </summary>
    /// <param name="commandName">Name of the command.</param>
    public TcLaserPreparationOptionGroupCmd(string commandName) : base(commandName) {
    }
    #endregion
  }
}
