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
  ///   Handles the highlighting of the bends violating the maximum bend length rule on activating of the information panel
  /// </summary>
  public sealed class TcDfmMaxBendLengthRulePreExecution : TcDfMPreExecutionBase
  {
    /// <inheritdoc />
    public override Constants.TeViewProjection Orientation
    {
      // The front-right isometric view matches the other DFM rules, so the arrow is placed in a
      // consistent orientation.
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

    /// <inheritdoc />
    public override TsDfmHighlightInfo GetHighlightInfo(TcDFMRulesParam taskParam)
    {
      // Null positions are kept when no bend is in the affected list, so the readout then has no
      // start or end.
      TcPosition startPosition = null;
      TcPosition endPosition = null;

      GetPositionsForReadoutArrow(taskParam, ref startPosition, ref endPosition);

      // The whole affected list is highlighted, unlike the inner-radius rule which passes only the
      // inner bend faces.
      return new TsDfmHighlightInfo(taskParam.AffectedFeatureList)
      {
        Readouts = taskParam.Readouts,
        ReadOutEndPos = endPosition,
        ReadOutStartPos = startPosition,
        UseReadOutLeader = true
      };
    }

    /// <summary>
    ///   Provides the calculated start and end position for the readout
    /// </summary>
    /// <param name="taskParam">Param number for the Rule</param>
    /// <param name="startPos">Starting position for the readout</param>
    /// <param name="endPos">End position for the readout</param>
    private static void GetPositionsForReadoutArrow(TcDFMRulesParam taskParam, ref TcPosition startPos, ref TcPosition endPos)
    {
      // Only bends add to the arrow, and the last bend's bounding box wins: its minimum corner
      // becomes the start and its maximum corner the end.
      foreach (var boundingBox in taskParam.AffectedFeatureList.OfType<TcSheetMetalBend>().Select(sheetMetalBend => sheetMetalBend.InnerBendFace).Select(
        face => face.GetBoundingBox(TcTransform.Identity)))
      {
        startPos = boundingBox.GetMinCorner();
        endPos = boundingBox.GetMaxCorner();
      }
    }

    /// <summary>
    ///   Sets the highlight info for the dfm rule. If a new highlight strategy have been added, the GetHighlightInfo method
    ///   need to refactored.
    /// </summary>
    private void SetHighlightInfoForDfmRule()
    {
      // An absent provider or a param of another type skips highlighting without error.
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

      // The bend-radius strategy is reused here; a change to that strategy also changes how this
      // rule is shown.
      TcHighlightStrategyBase highlightStrategy =
        TcDfmHighlightStrategyFactory.GetDfmPreExecutionStrategyFactory(TeProblemViewStrategy.BendRadiiToSmall, highlightInfo);
      if (null != highlightStrategy)
      {
        highlightStrategy.Execute();
      }
    }
  }
}
