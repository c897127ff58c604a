/*
 * Highlights the bend flagged by the minimum flange length rule when the information panel is
 * activated. PreExecute reads the rules parameter from ObjectProvider. GetHighlightInfo builds
 * highlight data from that parameter's affected features, and the factory turns the data into a
 * flange-too-small strategy, which is then executed. The readout arrow runs from the minimum to
 * the maximum corner of the bounding box of the first bend's inner face. Nothing is highlighted
 * when there is no object provider or the custom parameter is not a rules parameter.
 */
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.DfmHighlightStrategy;
using Valdano.DradaRio.CoreComponents;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ProcessDataModel.MultipleDie;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Constants = Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.BoostDesign.DfMTaskPreExecution
{
  /// <summary>
  ///   Handles the highlighting of the bends violating the minimum flange length rule on activating of the information panel
  /// </summary>
  public class TcDfMMinimumFlangeLengthRulePreExecution : TcDfMPreExecutionBase
  {
    /// <inheritdoc />
    public override Constants.TeViewProjection Orientation
    {
      get { return Constants.TeViewProjection.FRONT_RIGHT_ISOMETRIC; }
    }

    /// <inheritdoc />
    public override IEnumerable<TcPDMObject> SelectableObjects
    {
      // A fresh empty list on each read, so no objects are given as selectable.
      get { return new List<TcPDMObject>(); }
    }

    /// <inheritdoc />
    public override void PreExecute()
    {
      SetHighlightInfoForDfmRule();
    }

    /// <inheritdoc />
    public override TsDfmHighlightInfo GetHighlightInfo(TcDFMRulesParam taskParam)
    {
      // Only bends place the readout; non-bend features are still passed on to the highlight info
      // below.
      var bends = taskParam.AffectedFeatureList.OfType<TcSheetMetalBend>().ToList();
      if (bends.Any())
      {
        // Only the first bend's inner face is used, even when several bends are affected.
        var flangefaces = new List<TcFace> { bends.First().InnerBendFace };
        var rect = flangefaces.First().GetBoundingBox(TcTransform.Identity);

        // Highlights every affected feature, while the readout leader spans the first bend's face
        // box.
        return new TsDfmHighlightInfo(taskParam.AffectedFeatureList)
        {
          Readouts = taskParam.Readouts,
          ReadOutEndPos = rect.GetMaxCorner(),
          ReadOutStartPos = rect.GetMinCorner(),
          UseReadOutLeader = true
        };
      }

      // With no bends, the default value is returned and handed to the factory as is.
      return default(TsDfmHighlightInfo);
    }

    /// <summary>
    ///   Sets the highlight info for the dfm rule. If a new highlight strategy have been added, the GetHighlightInfo method
    ///   need to refactored.
    /// </summary>
    private void SetHighlightInfoForDfmRule()
    {
      if (null == ObjectProvider)
      {
        return;
      }
      TcDFMRulesParam param = ObjectProvider.CustomParam as TcDFMRulesParam;
      if (null == param)
      {
        return;
      }
      TsDfmHighlightInfo highlightInfo = GetHighlightInfo(param);

      // The flange-too-small strategy is fixed here; if the factory returns null, nothing is
      // executed.
      TcHighlightStrategyBase highlightStrategy =
        TcDfmHighlightStrategyFactory.GetDfmPreExecutionStrategyFactory(TeProblemViewStrategy.FlangeToSmall, highlightInfo);
      if (null != highlightStrategy)
      {
        highlightStrategy.Execute();
      }
    }
  }
}
