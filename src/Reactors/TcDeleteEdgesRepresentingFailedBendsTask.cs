/*
 * Registered under a task type identifier, it deletes failed-bend edges from the CAD part's
 * component and replaces the part's problems with a validation problem. It then commits the part,
 * sets two model flags and releases the node. Unlike the bend-creation task, the geometry change
 * is called directly rather than through TcKernel.Execute.
 */
using System.ComponentModel.Composition;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    [TcTaskTypeIdentification("Delete_Edges_For_Failed_Bends_Task")]
    internal sealed class TcDeleteEdgesRepresentingFailedBendsTask : TcCadTaskExecutorBase, TiDesignCadTask
    {
        [ImportingConstructor]
        public TcDeleteEdgesRepresentingFailedBendsTask(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        void TiDesignCadTask.Execute(TiTask task)
        {
            try
            {
                if (InitializeDesignNodeData())
                {
                    TcSpaceClaimUtils.DeleteFailedBendEdges(CadPart.Component);

                    // Old problems are cleared before the validation problem is added, so the
                    // commit stores only the refreshed problem set.
                    RemoveAllProblemsForCadPart(NodeInfo, CadPart);
                    AddValidationProblem();
                    CommitCadPart();

                    // These flags are set only after the commit returns; if any earlier step
                    // throws, they keep their previous values.
                    Model.RenderCustomObject = true;
                    Model.AreFailedBendsEdgesDeleted = true;
                }
            }
            finally
            {
                PDMAccessor.ReleaseNode<TcCADPart>();
            }
        }
    }
}
