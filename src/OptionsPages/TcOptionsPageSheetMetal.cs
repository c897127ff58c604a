/*
 * Declares the settings shown in the sheet-metal section: seven switches and seven numbers, each
 * bound to its settings key, which TcOptionsPageSettingsList loads into the controls and writes
 * back when they change.
 */
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.OptionsPages
{
  /// <summary>
  /// Sheet-metal section of the design options: the design, bending and DfM settings the add-in
  /// reads (lengths in metres, as the settings file keeps them).
  /// </summary>
  public class TcOptionsPageSheetMetal : TcOptionsPageSettingsList
  {
    /// <summary>
    /// Each Add call appends one control below the header label, so the order of these calls is the
    /// order on the page, with the switches first and then the number rows.
    /// </summary>
    public TcOptionsPageSheetMetal()
      : base(OptionPageResources.OptionPageName_SheetMetal)
    {
      AddSwitch("SheetMetal.Design.AssignBendTable", OptionPageResources.SheetMetal_Design_AssignBendTable_DisplayName);
      AddSwitch("SheetMetal.Design.AutoAssignToolTypes", OptionPageResources.SheetMetal_Design_AutoAssignToolTypes);
      AddSwitch("SheetMetal.Design.AutoIdentifyForms", OptionPageResources.SheetMetal_Design_AutoIdentifyForms_DisplayName);
      AddSwitch("SheetMetal.Design.AutoValidateOnToolChange", OptionPageResources.SheetMetal_Design_AutoValidateOnToolChange_DisplayName);
      AddSwitch("SheetMetal.Design.SavePartIdentificationToFAB", OptionPageResources.SheetMetal_Design_SavePartIdentificationToFAB_DisplayText);
      AddSwitch("Bend.ToolingPlan.EnableToolFiltering", OptionPageResources.Bend_ToolingPlan_EnableToolFiltering_DisplayName);
      AddSwitch("Bend_ConsiderInnerBendRadius", OptionPageResources.Bend_ConsiderInnerBendRadius_DisplayName);
      // Number boxes show and parse values in the invariant culture, so a length such as 0.002 is
      // typed with a point; on save, text that does not parse leaves the stored value unchanged.
      AddNumber("SheetMetal.Design.AutoAssignTolerance", OptionPageResources.SheetMetal_Design_AutoAssignTolerance_DisplayName);
      AddNumber("SheetMetal.Design.AutoUpdateThicknessTolerance", OptionPageResources.SheetMetal_Design_AutoUpdateThicknessTolerance_DisplayName);
      AddNumber("SheetMetal.DFM.MinimumClosestSeparation", OptionPageResources.SheetMetal_DFM_MinimumClosestSeparation_DisplayName);
      AddNumber("SheetMetal.MarkBend.PartialBendLength", OptionPageResources.SheetMetal_MarkBend_PartialBendLength_DisplayName);
      AddNumber("SheetMetal.ReplaceThinSlitContour.DefaultMaxWidth", OptionPageResources.SheetMetal_ReplaceThinSlitContour_DefaultMaxWidth_DisplayName);
      // Like every number here, this is stored as a double, so a count such as 5 is shown and
      // saved as 5.
      AddNumber("Bend.Bumping.BendSteps", OptionPageResources.Bend_Bumping_BendSteps_DisplayName);
      AddNumber("Bend.Bumping.BendStepRadius", OptionPageResources.Bend_Bumping_BendStepRadius_DisplayName);
    }
  }
}
