/*
 * Carries out the task that changes a CAD part's unfold strategy. It reads the new strategy name
 * from the task parameter and sets it on the CAD part, which it marks invalid, and on the designed
 * part. It then refreshes problem status, adds a validation problem, commits the CAD part and asks
 * the model to re-render.
 */
using System.ComponentModel.Composition;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
	/// <summary>
	/// Applies a changed unfold strategy to the CAD part and its designed part.
	/// </summary>
	[TcTaskTypeIdentification("Unfold_Strategy_Change_Task")]
    internal class TcUnfoldStrategyChangeTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        [ImportingConstructor]
        public TcUnfoldStrategyChangeTaskExecutor(TcReactorCore reactorCore, TiCADModel model,
            TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        void TiDesignCadTask.Execute(TiTask task)
        {
            var param = task.AdditionalParam as TcSetUnfoldStrategyTaskParam;
            InitializeDesignNodeData();
            var unfoldStrategyType = param.NewUnfoldStrategyName;
            CadPart.UnfoldStrategy = unfoldStrategyType;
            CadPart.IsValid = false;
            // The write lock covers only the designed part's strategy update and is released
            // before the problem updates run.
            PDMAccessor.GetWriteLock(DesignPart);
            DesignPart.UpdateUnfoldStrategy(unfoldStrategyType);
            PDMAccessor.ReleaseNode<TcDesignedPart>();
            UpdateProblemStatus();
            AddValidationProblem();
            CommitCadPart();
            Model.RenderCustomObject = true;
        }
    }
}
