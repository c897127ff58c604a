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
    /// Notch Replacement Option Change Task Executor
    /// </summary>
    [TcTaskTypeIdentification("Notch_Replacement_Option_Change_Task")]
    sealed class TcSetNotchReplacementOptionTask : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Creates a notch replacement option task executor
        /// </summary>
        /// <param name="reactorCore">Reactor core object for document related settings</param>
        /// <param name="model">CAD data model object</param>
        /// <param name="pdmAccessor">PDM accessor object</param>
        [ImportingConstructor]
        public TcSetNotchReplacementOptionTask(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        /// <summary>
        /// Executes the task and reacts to an notch replacement selection change
        /// </summary>
        /// <param name="task">The task object contains the notch replacement option which is to be updated.</param>
        public void Execute(TiTask task)
        {
            UpdateProperty(task);
        }

        /// <summary>
        /// Updates the notch replacement option.
        /// </summary>
        /// <param name="task">The task object contains the notch replacement option which is to be updated.</param>
        void UpdateProperty(TiTask task)
        {
            TcCADParam changedParam = task.AdditionalParam as TcCADParam;

            // Node data is initialized first because every following step uses CadPart.
            InitializeDesignNodeData();
            CadPart.UpdateNotchReplacementOption(changedParam);
            // Solution tasks run after the option change and before the validation problem is
            // added, so both see the new option. The commit comes last.
            HandleSolutionTasks();

            AddValidationProblem();
            UpdateAndCommitCadPart(CadPart);            
        }
    }
}
