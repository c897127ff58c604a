using System.ComponentModel.Composition;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Interface.AppFW.BaseFramework;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Task Executor class for cutting geometry plane problem 
    /// </summary>
    [TcTaskTypeIdentification("Update_Cutting_Geometry_Plane_Warning_Task")]
    sealed class TcUpdateCuttingGeometryPlaneWarningTask : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Constructs  cutting geometry plane problem  task executor
        /// </summary>
        /// <param name="reactorCore">Reactor core object for document related settings</param>
        /// <param name="model">CAD data model object</param>
        /// <param name="pdmAccessor">PDM accessor object</param>
        [ImportingConstructor]
        public TcUpdateCuttingGeometryPlaneWarningTask(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        /// <summary>
        /// Execute cutting geometry plane problem task
        /// </summary>
        /// <param name="task">Cutting geometry plane problem task</param>
        public void Execute(TiTask task)
        {
            InitializeDesignNodeData();
            // The parameter is passed on without a type check, so the callee receives whatever
            // object the task carries.
            TcTaskParam problemParam = task.AdditionalParam;            
            UpdateCuttingGeometryPlaneWarning(problemParam);
            // The commit follows the warning update, so the updated warning is saved with the
            // part.
            UpdateAndCommitCadPart(CadPart);
        }
    }
}
