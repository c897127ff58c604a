/*
 * Handles a bend-deduction change task in both the design and the manufacturing context by sending
 * both explicit Execute implementations to one private method. That method reads the CAD parameter
 * from the task and prepares the base-class node data. It then gets a bend tool provider from the
 * PDM accessor and applies the deduction change to the base-class CadPart. Afterwards it handles
 * the unfold-strategy problem, flags the part invalid and dirty, adds a validation problem,
 * handles solution tasks and commits the part.
 */
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.DataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.Extensions;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.Services;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.Common.InfrastructureInterface;
using Valdano.DradaRio.SystemFW.AspectMessageManagement;
using Valdano.DradaRio.SystemFW.AspectProbelmChecker;
using System.ComponentModel.Composition;

using Valdano.DradaRio.Common.InfrastructureInterface.Exceptions;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
using Valdano.DradaRio.Common.InfrastructureInterface.BendTable;

using TechnologyGroupWindowHandling;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    [TcTaskTypeIdentification("SheetMetal_Change_Bend_Deduction_Task")]
    internal sealed class TcSetBendDeductionTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        [ImportingConstructor]
        public TcSetBendDeductionTaskExecutor(
            TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        void TiDesignCadTask.Execute(TiTask task)
        {
            SetBendDeduction(task);
        }

        void TiMfgCadTask.Execute(TiTask task)
        {
            SetBendDeduction(task);
        }



        private void SetBendDeduction(TiTask task)
        {
            // The as cast gives null when AdditionalParam is not a TcCADParam, and that value is
            // passed on to ChangeBendDeduction without a check.
            var cadParam = task.AdditionalParam as TcCADParam;

            // Runs before CadPart is used below, as in the other executors here that work on the
            // base-class CadPart.
            InitializeDesignNodeData();


            // The provider comes from the same PDM accessor the base class received, so it reads
            // the same PDM data the part belongs to.
            TiBendTechnologyProvider providerTool =
                TechnologyUtility.TcBendTechnologyProviderFactory
                    .GetBendToolProvider(PDMAccessor);

            CadPart.ChangeBendDeduction(cadParam,providerTool);

            // Runs after the deduction change and before the part's flags are set.
            HandleProblemForUnfoldStrategy();

            // Both flags are set before the validation problem is added and the part committed, so
            // the commit carries them.
            CadPart.IsValid = false;
            CadPart.IsDirty = true;
            AddValidationProblem();

            HandleSolutionTasks();

            UpdateAndCommitCadPart(CadPart);


        }
    }
}
