/*
 * Plain command capsule that takes its name from the caller and adds no behavior of its own.
 */
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.Hatching
{
  public class TcHatchDefinitionLableCommand : CommandCapsule
  {
    #region Constructors

    public TcHatchDefinitionLableCommand(string commandName)
      : base(commandName)
    {
    }

    #endregion
  }
}
