using System;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using IPart = SpaceClaim.Api.V16.IPart;
using TD = Valdano.DradaRio.BoostDesign.Resources.BoostDesignCommands;
using Window = SpaceClaim.Api.V16.Window;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Component = Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.TcModelerComponent;
using ISheetMetalAspect = SpaceClaim.Api.V16.ISheetMetalAspect;

namespace Valdano.DradaRio.BoostDesign.Commands.FormTemplateIdentification
{
  /// <summary>
  /// Provides functionality for the form template identification command
  /// </summary>
  public class TcFormTemplateIdentificationCommand : CommandCapsule
  {
    #region Constructors

    public TcFormTemplateIdentificationCommand() : base("FormTemplateIdentificationCmd") {
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Executes the command
    /// </summary>
    /// <param name="command">Command capsule of the command.</param>
    /// <param name="context">Execution context of the command.</param>
    /// <param name="buttonRect">Button rectangle within command UI.</param>
    protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect) {
      // A new identification tool is made for each click, holding this command.
      TcFormTemplateIdentificationTool tool = new TcFormTemplateIdentificationTool(command);
      Window.ActiveWindow.SetTool(tool);
      command.IsChecked = true;
    }

    /// <summary>
    /// Performs command updates that are needed after each change.
    /// </summary>
    /// <param name="command">Command capsule of the command.</param>
    protected override void OnUpdate(Command command) {
      command.IsEnabled = IsEnabled();
    }

    /// <summary>
    /// Validation method to enable the button
    /// </summary>
    private static bool IsEnabled() {
      bool isEnabled = false;

      Window window = Window.ActiveWindow;
      if (null != window) {
        // Wraps the main part; the entity is treated as null if it isn't a TcModelerPart.
        var docObject = window.Document.MainPart;
        TcModelerPart cadPart = TcModelerEntityFactory.Create(docObject, true) as TcModelerPart;
        TcCADPart part = GetCadPart();

        // Needs a component and a simplified part state before looking at bodies.
        if (part?.Component != null && (cadPart != null && cadPart.GetPartState() == TePartState.SIMPLIFIED)) {
          var parts = docObject.GetDescendants<IPart>();
          // Requires at least one part with bodies and one part whose bodies are all closed; a
          // part without bodies counts as all closed.
          isEnabled = parts.Any() && parts.Any(d => d.Bodies.Any()) && parts.Any(d => d.Bodies.All(body => body.Master.Shape.IsClosed));

          if (isEnabled) {
            var spaceClaimComponent = part.Component.SpaceClaimComponent.Component;
            // A deleted component is skipped, so isEnabled keeps its value from the body check.
            if (spaceClaimComponent != null && !spaceClaimComponent.IsDeleted) {
              ISheetMetalAspect sheetMetal = spaceClaimComponent.Content.SheetMetal;
              if (sheetMetal != null) {
                // When a sheet metal aspect exists, it also needs at least one form; without one
                // the body check alone decides.
                isEnabled = sheetMetal.Forms.Any();
              }
            }
          }
        }
      }

      return isEnabled;
    }

    /// <summary>
    /// This method will get the current CAD part.
    /// </summary>
    /// <returns>Cad part of the current part, or null, if no data session is found.</returns>
    private static TcCADPart GetCadPart() {
      TcCADPart cadPart = null;
      TiDocumentManager documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
      TiDataSessionManager dataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();

      if (documentManager.ActiveDocument != null && documentManager.ActiveDocument.Uri != null) {
        // Same lookup as in the profile comparison command: the TT context session, or null.
        TiDataSession dataSession = dataSessionManager.
          GetDataSession(documentManager.ActiveDocument.Uri, TeTechnologyContext.TT);
        if (dataSession != null) {
          cadPart = dataSession.DataScope.GetPDMObject<TcCADPart>();
        }
      }
      return cadPart;
    }
    #endregion
  }
}
