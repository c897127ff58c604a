using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.DfmHighlightStrategy;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ProcessDataModel.MultipleDie;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.TechnologyUtility.Environment;
using Valdano.DradaRio.TechnologyUtility.Extensions;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.DfMTaskPreExecution
{
  /// <summary>
  ///   Provides a base for DFM rules in the information panel
  /// </summary>
  public abstract class TcDfMPreExecutionBase : TcProblemPreExecution
  {
    /// <summary>
    ///   Gets the information used to create the highlight view strategy.
    ///   If new dfm rules have to be hightlighted in the view, the state class in the classes decendents, which are not
    ///   problemspecific needs to be updated.
    /// </summary>
    /// <param name="taskParam">The task param of the dfm problem</param>
    /// <returns>The accumulated highlight information</returns>
    public abstract TsDfmHighlightInfo GetHighlightInfo(TcDFMRulesParam taskParam);
  }
}
