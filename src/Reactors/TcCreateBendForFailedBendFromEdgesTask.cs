/*
 * Registered under a task type identifier, it runs the bend creation for the CAD part's component
 * inside a kernel command named "Create Bend". It then releases the CAD part node, whatever the
 * outcome.
 */
using System.ComponentModel.Composition;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    [TcTaskTypeIdentification("Create_Bend_From_Edges_For_Failed_Bends_Task")]
    internal sealed class TcCreateBendForFailedBendFromEdgesTask : TcCadTaskExecutorBase, TiDesignCadTask
    {
        [ImportingConstructor]
        public TcCreateBendForFailedBendFromEdgesTask(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        void TiDesignCadTask.Execute(TiTask task)
        {
            try
            {
                // CadPart is only usable once initialization succeeds; when this returns false no
                // bends are created, yet the finally block still releases the node.
                if (InitializeDesignNodeData())
                {
                    TcKernel.Execute("Create Bend", new TdCommandTask(() =>
                    {
                        TcSpaceClaimUtils.CreateBends(CadPart.Component);
                    }));
                }
            }
            finally
            {
                // This sits in finally so the CAD part node is released even if initialization
                // fails or the command throws.
                PDMAccessor.ReleaseNode<TcCADPart>();
            }
        }
    }
}
