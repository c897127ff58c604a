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

namespace Valdano.DradaRio.BoostDesign.Commands.FormTemplateIdentification {
  /// <summary>
  /// Provides functionality for the form profile comparison command
  /// </summary>
  public class TcFormProfileComparisonCommand : CommandCapsule {
    #region Constructors

    public TcFormProfileComparisonCommand() : base("CompareFormProfilesCommand") {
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
      // A new compare tool is made for each click and gets the command so it can refer back to it.
      TcFormProfileCompareTool tool = new TcFormProfileCompareTool(command);
      Window.ActiveWindow.SetTool(tool);
      // Marked checked after the tool is set, so the button shows the comparison as active.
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
      // Disabled unless there is a window and a sheet metal part with at least one form.
      bool isEnabled = false;

      Window window = Window.ActiveWindow;
      if (null != window) {
        TcCADPart cadPart = GetCadPart();

        if (cadPart != null && cadPart.IsSheetMetal) {
          // A null Forms collection is treated as no forms.
          isEnabled = cadPart.Forms != null
                      && cadPart.Forms.Any();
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
      // Both managers are assumed registered; neither is checked for null.
      TiDocumentManager documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
      TiDataSessionManager dataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();

      if (documentManager.ActiveDocument != null && documentManager.ActiveDocument.Uri != null) {
        TiDataSession dataSession = dataSessionManager
            .GetDataSession(documentManager.ActiveDocument.Uri, TeTechnologyContext.TT);
        if (dataSession != null) {
          cadPart = dataSession.DataScope.GetPDMObject<TcCADPart>();
        }
      }
      return cadPart;
    }

    #endregion
  }
}
