/*
 * Command capsule registered under the fixed name "IdentifyFormToolCompleteCmd"; it sets an image
 * at initialization and passes execution straight to the CommandCapsule base unchanged.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;

namespace Valdano.DradaRio.BoostDesign.Commands.FormTemplateIdentification {
  /// <summary>
  /// Ribbon to complete the form template identification
  /// </summary>
  public class TcFormIdentificationToolCompleteCommand : CommandCapsule {
    #region Constructors

    public TcFormIdentificationToolCompleteCommand() : base("IdentifyFormToolCompleteCmd") {
    }

    #endregion

    protected override void OnInitialize(Command command) {
      // Set before the base initialization runs; the image resource is the one named for the punch
      // form tool export command.
      command.Image = TD.ExportPunchFormToolCompleteCmd_Image;
      base.OnInitialize(command);
    }

    protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect) {
      base.OnExecute(command, context, buttonRect);
    }
  }
}
