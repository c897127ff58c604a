using System.ComponentModel.Composition;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Design.Utility.UnfoldingUtility.KFactorWebServicesModel.Interfaces.DesignModel;
using Valdano.DradaRio.SheetMetalUnfold.Model.ToolDataModel;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.Design.Utility.UnfoldingUtility.KFactorWebServicesModel.Interfaces.ProcessDataModel;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.BoostDesign.Utilities.CadProblems.ValidationTasks;
using Valdano.DradaRio.MVVM;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.Common.ServiceFacadeUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// This task sets the tool strategy to CAD features.
    /// </summary>
    [TcTaskTypeIdentification("Unfold_Strategy_Change_Cad_Feature_Task")]
    internal class TcUnfoldStrategyChangeCadFeatureTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcUnfoldStrategyChangeCadFeatureTaskExecutor"/> class.
        /// </summary>
        /// <param name="reactorCore">The reactor core.</param>
        /// <param name="model">The model.</param>
        /// <param name="pdmAccessor">The PDM accessor.</param>
        /// <param name="pdmManager">The pdm manager.</param>
        [ImportingConstructor]
        public TcUnfoldStrategyChangeCadFeatureTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            PDMManager = pdmManager;
        }

        /// <summary>
        /// Executes the specified task.
        /// </summary>
        /// <param name="task">The task.</param>
        void TiDesignCadTask.Execute(TiTask task)
        {
            InitializeDesignNodeData();
            SetUnfoldStrategy(task);
        }

        /// <summary>
        /// Sets the unfold strategy.
        /// </summary>
        /// <param name="task">The task.</param>
        private void SetUnfoldStrategy(TiTask task)
        {
            // The strategy only changes when the task carries a TcCADToolTypesTaskParam; any other
            // or null parameter leaves the part untouched and uncommitted.
            var toolTypeParams = task.AdditionalParam as TcCADToolTypesTaskParam;
            var bendProvider = TcBendTechnologyProviderFactory.GetBendToolProvider(PDMAccessor);
            if (toolTypeParams != null)
            {
                TcToolTypeSetter.AssignUnfoldStrategy(toolTypeParams, CadPart, bendProvider);
                // Marking the part invalid and dirty before the problem handlers run lets them see
                // it as changed and needing revalidation, and makes the following commit write it
                // back.
                CadPart.IsValid = false;
                CadPart.IsDirty = true;
                // Strategy problems are refreshed before validation problems and solution tasks,
                // so those later steps work from the problem list for the newly assigned strategy.
                HandleProblemForUnfoldStrategy();
                AddValidationProblem();
                HandleSolutionTasks();
                UpdateAndCommitCadPart(CadPart);
            }
        }

        #region UsedImplicitly Attribute Satisfied Property

        /// <summary>
        /// Gets or sets the PDM manager.
        /// </summary>
        /// <value>The PDM manager.</value>
        [UsedImplicitly]
        private TiPDMManager PDMManager { get; set; }

        #endregion

        /// <summary>
        /// Set StatusFlags and Validate CADPart and present all Errors and Warnings.
        /// </summary>
        private void ValidateAndCommit()
        {
            // Refreshes the status flags, then rebuilds the problem list and commits;
            // RenderCustomObject is set last so the view redraws from the committed state.
            UpdateProblemStatus();
            AddValidationProblem();
            HandleSolutionTasks();
            HandleProblemForUnfoldStrategy();
            CommitCadPart();
            Model.RenderCustomObject = true;
        }
    }
}
