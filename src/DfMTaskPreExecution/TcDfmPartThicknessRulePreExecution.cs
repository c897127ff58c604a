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
  ///   Handles the highlighting of the part faces violating the part thickness rule on activating of the information panel
  /// </summary>
  public sealed class TcDfmPartThicknessRulePreExecution : TcDfMPreExecutionBase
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

    /// <inheritdoc />
    public override TsDfmHighlightInfo GetHighlightInfo(TcDFMRulesParam taskParam)
    {
      // FirstOrDefault gives null when no part is present, and the next call depends on a part
      // being there.
      var sheetMetalPart = taskParam.AffectedFeatureList.OfType<TcSpaceClaimPart>().FirstOrDefault();
      var sheetMetalFaces = TcDisplayPrimitivesHelper.GetFacesPerpendicularToBend(sheetMetalPart.GetAllBends());
      var faces = sheetMetalFaces.ToList();
      // First throws when the part has no faces perpendicular to a bend, so that case returns
      // the empty face list with the readout at the origin, without a leader.
      if (!faces.Any())
      {
        return new TsDfmHighlightInfo(faces)
        {
          Readouts = taskParam.Readouts,
          ReadOutStartPos = TcPosition.Origin,
          ReadOutEndPos = TcPosition.Origin
        };
      }
      var box = faces.First().GetBoundingBox(TcTransform.Identity);
      // The arrow runs from the centre of the first face to its minimum corner, so it stays half
      // the length of the box diagonal.
      return new TsDfmHighlightInfo(faces)
      {
        Readouts = taskParam.Readouts,
        ReadOutStartPos = box.GetCenter(),
        ReadOutEndPos = box.GetMinCorner(),
        UseReadOutLeader = true
      };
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
      TcDFMRulesParam param = ObjectProvider.CustomParam as TcDFMRulesParam;
      if (null == param)
      {
        return;
      }

      // This guard keeps an empty affected list from reaching GetHighlightInfo, which would
      // otherwise fail on First.
      if (!param.AffectedFeatureList.Any())
      {
        return;
      }

      TsDfmHighlightInfo highlightInfo = GetHighlightInfo(param);

      // The bend-radius strategy is reused to draw the thickness faces.
      TcHighlightStrategyBase highlightStrategy =
        TcDfmHighlightStrategyFactory.GetDfmPreExecutionStrategyFactory(TeProblemViewStrategy.BendRadiiToSmall, highlightInfo);
      if (null != highlightStrategy)
      {
        highlightStrategy.Execute();
      }
    }
  }
}
