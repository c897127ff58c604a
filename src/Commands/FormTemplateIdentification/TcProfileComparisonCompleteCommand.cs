/*
 * Command capsule registered as "CompareFormProfileCompleteCmd"; it assigns an image during
 * initialization and forwards execution to the CommandCapsule base without extra work.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;

namespace Valdano.DradaRio.BoostDesign.Commands.FormTemplateIdentification {
  /// <summary>
  /// Ribbon command to finish the form profile comparison
  /// </summary>
  public class TcProfileComparisonCompleteCommand : CommandCapsule {
    #region Constructors

    public TcProfileComparisonCompleteCommand() : base("CompareFormProfileCompleteCmd") {
    }
    #endregion

    protected override void OnInitialize(Command command) {
      // Uses the same image resource as TcFormIdentificationToolCompleteCommand, assigned before
      // the base initialization runs.
      command.Image = TD.ExportPunchFormToolCompleteCmd_Image;
      base.OnInitialize(command);
    }

    protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect) {
      base.OnExecute(command, context, buttonRect);
    }
  }
}
