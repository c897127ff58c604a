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
  ///   Handles the highlighting of the bends with inner radii which are too small on activating of the information panel
  /// </summary>
  public sealed class TcDfmInnerRadiusRulePreExecution : TcDfMPreExecutionBase
  {
    /// <inheritdoc />
    public override Constants.TeViewProjection Orientation
    {
      // The same front-right isometric view is used by every DFM rule panel, so switching rules
      // does not rotate the camera.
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

    public override TsDfmHighlightInfo GetHighlightInfo(TcDFMRulesParam taskParam)
    {
      // Non-bend features in the affected list are ignored here and are neither highlighted nor
      // used for the arrow.
      var bends = taskParam.AffectedFeatureList.OfType<TcSheetMetalBend>().ToList();
      if (bends.Any())
      {
        var innerBendFaces = bends.Select(b => b.InnerBendFace).ToList();

        // Calculate readout start and end position, for bends with too small inner radius, both will be on one of the bend faces
        TcPosition startPosition = TcPosition.Origin;
        TcPosition endPosition = TcPosition.Origin;
        // Each pass overwrites both positions, so the readout spans only the last bend's face;
        // with several bends the earlier ones are highlighted but carry no arrow.
        foreach (var boundingBox in innerBendFaces.Select(face => face.GetBoundingBox(TcTransform.Identity)))
        {
          startPosition = boundingBox.GetMinCorner();
          endPosition = boundingBox.GetMaxCorner();
        }

        return new TsDfmHighlightInfo(innerBendFaces)
        {
          Readouts = taskParam.Readouts,
          ReadOutEndPos = endPosition,
          ReadOutStartPos = startPosition,
          UseReadOutLeader = true
        };
      }
      // With no bends a default struct is passed on, and the factory receives highlight info
      // without faces or readout positions.
      return default(TsDfmHighlightInfo);
    }

    /// <summary>
    ///   Sets the highlight info for the dfm rule. If a new highlight strategie haven been added, the GetHighlightInfo method
    ///   need to refactored
    /// </summary>
    private void SetHighlightInfoForDfmRule()
    {
      // Without a provider or a rule param there is nothing to show, so no strategy runs and the
      // view keeps its current highlight.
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

      // The shared bend-radius strategy draws the faces and the readout leader from the info built
      // above.
      TcHighlightStrategyBase highlightStrategy =
        TcDfmHighlightStrategyFactory.GetDfmPreExecutionStrategyFactory(TeProblemViewStrategy.BendRadiiToSmall, highlightInfo);
      if (null != highlightStrategy)
      {
        highlightStrategy.Execute();
      }
    }
  }
}
