/*
 * Options page that forwards settings loading and saving to OptionsPage2DImport and
 * OptionsPageSheetMetal, in that order, and switches its host window to software rendering once
 * loaded.
 */
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.UIFramework.OptionsPage;
using System.Windows;
using System.Windows.Interop;

namespace Valdano.DradaRio.BoostDesign.OptionsPages
{
  public partial class TcOptionsPageDesign : TcOptionsPageControl
  {
    public const string CommandName = "DesignOptions_CommandName";

    public TcOptionsPageDesign()
    {
      this.InitializeComponent();
      // The presentation source exists only after the control joins a window, so the lookup waits
      // for Loaded.
      this.Loaded += (sender, args) =>
      {
        // Null when the control is not in a presentation source or the target is not an
        // HwndTarget, leaving rendering unchanged.
        var hwndTarget = PresentationSource.FromVisual(this)?.CompositionTarget as HwndTarget;
        if (hwndTarget != null)
        {
          // This setting applies to the whole host window, not just this page.
          hwndTarget.RenderMode = RenderMode.SoftwareOnly;
        }
      };
    }

    public override void LoadOptions(TiApplicationSettingsManager settingsManager)
    {
      OptionsPage2DImport.LoadOptions(settingsManager);
      OptionsPageSheetMetal.LoadOptions(settingsManager);
    }

    public override void SaveOptions()
    {
      OptionsPage2DImport.SaveOptions();
      OptionsPageSheetMetal.SaveOptions();
    }
  }
}
