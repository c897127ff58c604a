/*
 * Base for hatching option commands: it finds the hatch definition tool only when it is the active
 * window's current tool and exposes that tool's data context as the view model, so subclasses read
 * and write hatch settings through it.
 */
using System.ComponentModel;
using SpaceClaim.Api.V16.Extensibility;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign.Commands.Hatching
{
  /// <summary>
  /// The type relative command for the Hatching tool.
  /// </summary>
  public class TcHatchingToolCommand : CommandCapsule
  {
    #region Constructors

    protected TcHatchingToolCommand(string commandName)
      : base(commandName)
    {
    }

    #endregion

    #region Protected Properties

    protected internal static TcHatchDefinitionTool Tool
    {
      get {
        Window window = Window.ActiveWindow;
        if (window != null) {
          // The as-cast yields null when some other tool is active, so callers must test for null.
          return window.ActiveTool as TcHatchDefinitionTool;
        }
        return null;
      }
    }

    /// <summary>The command context.</summary>
    protected internal TcHatchDefinitionViewModel ViewModel
    {
      get {
        TcHatchDefinitionViewModel viewModel = null;
        if (Tool != null) {
          viewModel = Tool.DataContext;
        }
        return viewModel;
      }
    }

    #endregion

    #region Protected Methods

    protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    #endregion
  }
}
