/*
 * Makes an option command flip its checked state on each execution; all other behavior is
 * inherited from TcFoilRemovalOptionsBaseCommand.
 */
using System.Drawing;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands.FoilRemoval {
  public class TcCheckProfileContourIntersectionCommand : TcFoilRemovalOptionsBaseCommand {
    #region Constructors

    public TcCheckProfileContourIntersectionCommand(string commandName)
      : base(commandName) { }

    #endregion

    protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect) {
      // Two executions restore the original state.
      command.IsChecked = !command.IsChecked;
    }
  }
}
