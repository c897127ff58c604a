using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Interface;
using Valdano.DradaRio.CoreComponents.Interface.ReactorFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Reactor for work step change in SpaceClaim.
    /// </summary>
    [TcTaskTypeIdentification("WorkStep_Change")]
    internal sealed class TcSetWorkStepTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref = "TcSetWorkStepTaskExecutor" /> class.
        /// </summary>
        /// <param name="reactorCore">The reactor core object.</param>
        /// <param name="model">The CAD model from SpaceClaim.</param>
        /// <param name="pdmAccessor"> The PDM Accessor. </param>
        [ImportingConstructor]
        public TcSetWorkStepTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        /// <summary>
        /// Executes the specified task.
        /// </summary>
        /// <param name="task">The task.</param>
        public void Execute(TiTask task)
        {
            // Only the parameter's bend features and its integer property value are read below;
            // the value is taken as the target work step.
            TcCADParam cadParam = task.AdditionalParam as TcCADParam;
            InitializeDesignNodeData();
            var cadPart = PDMAccessor.GetPDMObject<TcCADPart>(true);

            var bendType = (TeWorkStep)cadParam.PDMPropertyInt32Value;

            // OfType drops any non-bend feature from the selection, so a mixed selection changes
            // only its bends.
            var bendFeatures = cadParam.CADFeatureList.OfType<TcCADBendFeature>();
            // The work step must be written before the validation and commit steps, so they see
            // the new step on every coupled bend.
            UpdateWorkStep(bendType, bendFeatures, cadPart );
            AddValidationProblem();
            RemoveProblemsForAlternative();
            UpdateAndCommitCadPart(cadPart);
        }

        private void UpdateWorkStep(
            TeWorkStep workStep, 
            IEnumerable<TcCADBendFeature> bendFeatures,
            TcCADPart cadPart)
        {
            foreach (var bFeature in bendFeatures)
            {
                if(bFeature.WorkStep != workStep)
                {
                    // A change spreads to every feature coupled with the selected one, so coupled
                    // bends never end up with different work steps.
                    var bFeturesToChange = cadPart.GetAllCoupledFeatures(bFeature);
                    // Once a coupled bend is changed, its own turn in the outer loop finds it
                    // already matching and skips it.
                    foreach (var item in bFeturesToChange)
                    {
                        item.WorkStep = workStep;
                    }
                }

            }

            // Tools are reassigned whenever any bend was selected, even if all already had the
            // target step.
            if(bendFeatures.Any())
            {
                ChangeToolTypeAssignment(cadPart,bendFeatures,workStep);
            }

        }

        private void ChangeToolTypeAssignment(
            TcCADPart cadPart,
            IEnumerable<TcCADBendFeature> features, 
            TeWorkStep workStep)
        {    

            var toolProvider = TcBendTechnologyProviderFactory.GetBendToolProvider(PDMAccessor);
            // Panel bending also clears the warning forms of the tool problems. Other work steps
            // clear only the error forms, so existing warnings stay.
            if (workStep == TeWorkStep.PanelBending)
            {
                this.AssignPanelBendingTools(cadPart, toolProvider, features);
                // remove existing bend tool problems
                PDMAccessor.ClearAllProblemsFor(cadPart, TcCadProblemIdentifiers.ToolTypeNotAssignedProblem);
                PDMAccessor.ClearAllProblemsFor(cadPart, TcCadProblemIdentifiers.ToolTypeNotAssignedAsWarning);
                PDMAccessor.ClearAllProblemsFor(cadPart, TcCadProblemIdentifiers.ToolCategoryNotAssignedErrorProblem);
                PDMAccessor.ClearAllProblemsFor(cadPart, TcCadProblemIdentifiers.ToolCategoryNotAssignedWarningProblem);
                // and validate tool category assignment freshly
                ToolTypeValidationHandler.ValidateToolCategoryGad(cadPart, false, toolProvider);

                // make model invalid so the problems will be refreshed in design infrastructure
                cadPart.IsValid = false;
            }
            else
            {
                // remove existing bend tool problems
                PDMAccessor.ClearAllProblemsFor(cadPart, TcCadProblemIdentifiers.ToolTypeNotAssignedProblem);
                // Old problems are cleared before validating again, so only problems that still
                // apply remain.
                PDMAccessor.ClearAllProblemsFor(cadPart, TcCadProblemIdentifiers.ToolCategoryNotAssignedErrorProblem);
                // and validate tool category assignment freshly
                ToolTypeValidationHandler.ValidateToolCategoryGad(cadPart, false, toolProvider);

                // make model invalid so the problems will be refreshed in design infrastructure
                cadPart.IsValid = false;
            }

        }
    }
}
