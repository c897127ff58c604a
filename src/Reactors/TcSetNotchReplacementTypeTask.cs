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
    /// Notch Replacement Type Change Task Executor.
    /// </summary>
    [TcTaskTypeIdentification("Notch_Replacement_Type_Change_Task")]
    sealed class TcSetNotchReplacementTypeTask : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Creates a notch replacement type task executor
        /// </summary>
        /// <param name="reactorCore">Reactor core object for document related settings</param>
        /// <param name="model">CAD data model object</param>
        /// <param name="pdmAccessor">PDM accessor object</param>
        [ImportingConstructor]
        public TcSetNotchReplacementTypeTask(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        /// <summary>
        /// Executes the task and reacts to an notch replacement selection change
        /// </summary>
        /// <param name="task">The task object contains the notch replacement type which is to be updated.</param>
        public void Execute(TiTask task)
        {
            UpdateProperty(task);
        }

        /// <summary>
        /// Updates the notch replacement type.
        /// </summary>
        /// <param name="task">The task object contains the notch replacement type which is to be updated.</param>
        void UpdateProperty(TiTask task)
        {
            TcCADParam changedParam = task.AdditionalParam as TcCADParam;

            // CadPart is only valid after node data has been initialized, so this runs first.
            InitializeDesignNodeData();
            CadPart.UpdateNotchReplacementType(changedParam);
            // Solution tasks are handled after the type change, then validation problems are
            // added, and the part is committed at the end.
            HandleSolutionTasks();

            AddValidationProblem();
            UpdateAndCommitCadPart(CadPart);            
        }
    }
}
