namespace Valdano.DradaRio.BoostDesign.Reactors
{
    using System.ComponentModel.Composition;
    using Valdano.DradaRio.BendProcessDataModel.Interfaces;
    using Valdano.DradaRio.CADInfrastructure;
    using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
    using Valdano.DradaRio.TaskFramework;
    using Valdano.DradaRio.TechnologyUtility;
    using Valdano.DradaRio.ValdanoTechInfraInterface;
    using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

    /// <summary>
    /// Executor class for the CAD task 'Set Bend Allownwace'.
    /// </summary>
    [TcTaskTypeIdentification("SheetMetal_Change_Bend_Allowance_Task")]
    internal sealed class TcSetBendAllownaceTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TcSetBendAllownaceTaskExecutor" /> class.
        /// </summary>
        /// <param name="reactorCore">reactorCore.</param>
        /// <param name="model">The model.</param>
        /// <param name="pdmAccessor">PDM accessor.</param>
        [ImportingConstructor]
        public TcSetBendAllownaceTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor) : base(reactorCore, model, pdmAccessor)
        {
        }
        #endregion constructors

        #region methods

        /// <summary>
        /// Executes the specified task.
        /// </summary>
        /// <param name="task">The task to execute.</param>
        void TiDesignCadTask.Execute(TiTask task)
        {
            // Design and manufacturing execution share the same routine.
            SetBendAllowance(task);
        }

        /// <summary>
        /// Executes the specified task.
        /// </summary>
        /// <param name="task">The task to execute.</param>
        void TiMfgCadTask.Execute(TiTask task)
        {
            SetBendAllowance(task);
        }

        private void SetBendAllowance(TiTask task)
        {
            TcCADParam designParam = task.AdditionalParam as TcCADParam;

            // Node data is initialised before the provider is obtained and the allowance is
            // changed.
            this.InitializeDesignNodeData();
            TiBendTechnologyProvider bendToolProvider = TcBendTechnologyProviderFactory.GetBendToolProvider(this.PDMAccessor);
            this.CadPart.ChangeBendAllowance(designParam, bendToolProvider);
            this.HandleProblemForUnfoldStrategy();
            // After the change the part is marked invalid and dirty, and a validation problem is
            // added. Solution tasks run after that, and committing the part is the final step.
            this.CadPart.IsValid = false;
            this.CadPart.IsDirty = true;
            this.AddValidationProblem();
            this.HandleSolutionTasks();
            this.UpdateAndCommitCadPart(this.CadPart);
        }
        #endregion methods
    }
}
