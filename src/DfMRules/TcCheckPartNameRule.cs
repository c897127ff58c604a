/*
 * Checks the name of a part during a DfM task run. Execute takes the rules parameter from the task
 * and picks the first part in its feature list. When that part's name matches the fixed name
 * regardless of case, it reports one problem that carries every feature of the list. The problem
 * id comes from the same constant in both Execute and ProblemIds, so the reported problem and the
 * advertised id share one key. The node set up at the start of Execute is committed at its end
 * whether or not a problem was found.
 */
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.Licensing;
using Valdano.DradaRio.SpaceClaimAppFwWrappers.SpaceClaimAppFw;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryService;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign.DfMRules
{
  public class TcCheckPartNameRule : TcDfMTaskModel
  {
    #region Constants

    /// <summary>
    /// Key for the problem id, used both by ProblemIds and by the problem raised in Execute.
    /// </summary>
    private const string CHECK_PARTNAME_PROBLEM = "DFM_Check_PartName_Problem";
    private const string CHECK_PARTNAME_SOLUTION = "DFM_Check_PartName_Solution";

    #endregion      

    #region Ctors

    /// <summary>
    /// Initializes a new instance of the <see cref="TcCheckPartNameRule"/> class
    /// </summary>
    /// <param name="dfmReactorData"></param>
    internal TcCheckPartNameRule(TsDfMReactorData dfmReactorData)
      : base(dfmReactorData)
    { }

    #endregion

    #region Properties

    /// <summary>
    /// Built anew on each read; ProblemIds and Execute both use it, so they name the same problem.
    /// </summary>
    private static TcTaskTypeIdentification CheckPartNameProblem
    {
      get { return new TcTaskTypeIdentification(CHECK_PARTNAME_PROBLEM); }
    }

    /// <inheritdoc />
    public override IEnumerable<TcTaskTypeIdentification> ProblemIds
    {
      get { return new List<TcTaskTypeIdentification> {CheckPartNameProblem}; }
    }

    /// <inheritdoc />
    public override TcTaskTypeIdentification SolutionId
    {
      get { return new TcTaskTypeIdentification(CHECK_PARTNAME_SOLUTION); }
    }

    #endregion

    #region Methodes

    /// <inheritdoc />
    public override void Execute(TiTask task)
    {
      InitializeDfMNode();
      // A missing or differently typed parameter leaves param null; the rule then reports nothing
      // but still commits the node.
      TcDFMRulesParam param = task.AdditionalParam as TcDFMRulesParam;

      if (param != null)
      {
        // Only the first part in the feature list is tested.
        TcSpaceClaimPart sheetMetalPart = param.FeatureList.OfType<TcSpaceClaimPart>().FirstOrDefault();
        // Upper-casing before the compare makes the match case-insensitive, e.g. "Gort" and "gort"
        // both match.
        if (sheetMetalPart != null && sheetMetalPart.Name.ToUpperInvariant().Equals("GORT"))
        {
          // The problem lists the whole feature list, not only the matched part.
          var list = new List<TiSerializable>();
          list.AddRange(param.FeatureList);
          var problem = new TsDfMProblemData {ProblemId = CheckPartNameProblem, AffectedFeatures = list};

          HandleProblem(problem, true);
        }
      }

      CommitNode();
    }

    #endregion   


    #region Getters that are overridden by derived rules

    /// <inheritdoc />
    internal override string GetFailureMessage(string message)
    {
      // The message is returned unchanged.
      return message;
    }
    #endregion

  }
}
