using System.ComponentModel.Composition;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.Interface.AppFW.BaseFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Task Executor for Number of Alternative Present Problem
    /// </summary>
    [TcTaskTypeIdentification("Number_Of_Alternative_Present_Problem")]
    [UsedImplicitly]
    sealed class TcUpdateAlternativesTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Constructs a "Number of Alternatives present" Task Executor
        /// </summary>
        /// <param name="reactorCore">Reactor core object for document related settings</param>
        /// <param name="model">CAD data model object</param>
        /// <param name="pdmAccessor">PDM accessor object</param>
        [ImportingConstructor]
        public TcUpdateAlternativesTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor):base(reactorCore, model, pdmAccessor)
        {            
        }

        /// <summary>
        /// Executes the new number of alternative problem task
        /// </summary>
        /// <param name="task">Number of alternatives present problem task</param>
        void TiDesignCadTask.Execute(TiTask task)
        {
            // Without a part, or with an invalid one, the task returns early with no changes. The
            // node is released on both exits.
            InitializeDesignNodeData();
            if (CadPart == null || !CadPart.IsValid)
            {
                PDMAccessor.ReleaseNode<TcCADPart>();
                return;
            }

            TcBooleanTaskParam problemParam = task.AdditionalParam as TcBooleanTaskParam;
            // A missing parameter or one of another type counts as false.
            bool isAssociatedWithAlternativeFeature = problemParam != null && problemParam.TaskParameter;

            UpdateAlternativeProblems(isAssociatedWithAlternativeFeature);
            // Unlike the other executors, this one does not commit the part; it only releases the
            // node.
            PDMAccessor.ReleaseNode<TcCADPart>();
        }
    }
}
