using System.ComponentModel.Composition;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Interface.AppFW.BaseFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Task Executor Class for Set Assembly Process Status Tasks
    /// </summary>
    [TcTaskTypeIdentification("Assembly_Process_Status_Data_Task")]
    sealed class TcSetAssemblyProcessStatusTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Creates a Set Assembly Process Status Task Executor object
        /// </summary>
        /// <param name="reactorCore">Reactor core object for document related settings</param>
        /// <param name="model">CAD data model object</param>
        /// <param name="pdmAccessor">PDM accessor object</param>
        [ImportingConstructor]
        public TcSetAssemblyProcessStatusTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor) : base(reactorCore, model, pdmAccessor)
        {
        }

        /// <summary>
        /// Main function for Executing the Set Assembly Process Status
        /// </summary>
        /// <param name="task">Task information</param>
        public void Execute(TiTask task)
        {
            SetAssemblyProcessData(task);
        }

        /// <summary>
        /// Sets the assembly process data for the CAD part.
        /// </summary>
        /// <param name="task">The task object contains the parameters of Assembly process.</param>
        void SetAssemblyProcessData(TiTask task)
        {
            TcCADParam cadParam = task.AdditionalParam as TcCADParam;

            // Every step below works on CadPart, so node data is initialized before any of them
            // run.
            InitializeDesignNodeData();
            CadPart.UpdateAssemblyProcessStatus(cadParam);
            // The assembly task is updated after the status change, so it sees the new status. The
            // part is committed last.
            UpdateAssemblyTask();
            UpdateAndCommitCadPart(CadPart);
        }
    }
}
