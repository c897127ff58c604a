using System.Collections.Generic;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.BoostDesign.DfmHighlightStrategy;
using Valdano.DradaRio.CoreComponents;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ProcessDataModel.MultipleDie;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Constants = Valdano.DradaRio.CoreComponents.Constants;

namespace Valdano.DradaRio.BoostDesign.DfMTaskPreExecution
{
  /// <summary>
  ///   Handles the highlighting of active problem on activating of the information panel
  /// </summary>
  public sealed class TcDfmTemplateRulePreExecution : TcProblemPreExecution
  {
    /// <inheritdoc />
    public override Constants.TeViewProjection Orientation
    {
      get { return Constants.TeViewProjection.FRONT_RIGHT_ISOMETRIC; }
    }

    /// <inheritdoc />
    public override IEnumerable<TcPDMObject> SelectableObjects
    {
      get { return new List<TcPDMObject>(); }
    }

    /// <inheritdoc />
    public override void PreExecute()
    {
      SetHighlightInfoForDfmRule();
    }

    /// <summary>
    ///   Sets the highlight info for the dfm rule. If a new highlight strategie have been added, the GetHighlightInfo method
    ///   need to refactored
    /// </summary>
    private void SetHighlightInfoForDfmRule()
    {
      if (null == ObjectProvider)
      {
        return;
      }
      // Template rules carry their own param type; a plain rule param fails this cast and nothing
      // is highlighted.
      TcTemplateDfMRulesParam param = ObjectProvider.CustomParam as TcTemplateDfMRulesParam;
      if (null == param)
      {
        return;
      }
      // The template param supplies the features, the graphics and the geometries directly, so no
      // readout arrow or leader is set.
      TsDfmHighlightInfo highlightInfo = new TsDfmHighlightInfo(param.AffectedFeatures, param.Graphics, param.SCGeometries);

      TcHighlightStrategyBase highlightStrategy =
        TcDfmHighlightStrategyFactory.GetDfmPreExecutionStrategyFactory(param.ProblemViewStrategy, highlightInfo);
      if (null != highlightStrategy)
      {
        highlightStrategy.Execute();
      }
    }
  }
}
