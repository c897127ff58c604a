using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.OptionsPages
{
  /// <summary>
  /// 2D import section of the design options: the switches of the 2D (GEO/DXF) import, kept in the
  /// settings under "Import2D.&lt;name&gt;".
  /// </summary>
  public class TcOptionsPage2DImport : TcOptionsPageSettingsList
  {
    public TcOptionsPage2DImport()
      : base(OptionPageResources.Import2D_PageName)
    {
      AddSwitch("Import2D.ShowDialog", OptionPageResources.Import2D_ShowDialog);
      AddSwitch("Import2D.ShowDialogGEO", OptionPageResources.Import2D_ShowDialogGEO);
      AddSwitch("Import2D.CreateNotches", OptionPageResources.Import2D_CreateNotches);
      AddSwitch("Import2D.Keep2DImport", OptionPageResources.Import2D_Keep2DImport);
      AddSwitch("Import2D.OptimizedImport", OptionPageResources.Import2D_OptimizedImport);
      AddSwitch("Import2D.UseContourPreparation", OptionPageResources.Import2D_UseContourPreparation);
    }
  }
}
