/*
 * Handles a bend-steps change task in both the design and the manufacturing context by sending
 * both Execute implementations to SetBendSteps. SetBendSteps fetches the part from the PDM
 * accessor and applies the step change from the task's CAD parameter. It then checks bend angles
 * on the changed part and commits it. It follows the same order as the process-status executor:
 * change, then angle check, then commit.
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
    [TcTaskTypeIdentification("SheetMetal_Change_Bend_Steps_Task")]
    internal sealed class TcSetBendStepTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        [ImportingConstructor]
        public TcSetBendStepTaskExecutor(
            TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        void TiDesignCadTask.Execute(TiTask task)
        {
            SetBendSteps(task);
        }

        void TiMfgCadTask.Execute(TiTask task)
        {
            SetBendSteps(task);
        }

        private void SetBendSteps(TiTask task)
        {
            // Null when AdditionalParam is not a TcCADParam; ChangeBendSteps receives it
            // unchecked.
            var cadParam = task.AdditionalParam as TcCADParam;

            // The local named CadPart hides the inherited CadPart member inside this method.
            var CadPart = this.PDMAccessor.GetPDMObject<TcCADPart>(true);
            CadPart.ChangeBendSteps(cadParam);
            if (CadPart != null)
            {
                // Checks angles after the step change, so the check reflects the new steps.
                this.ValidateBendAngles(CadPart);
            }

            // Commits the part with both the step change and the results of the angle check.
            this.UpdateAndCommitCadPart(CadPart);
        }
    }
}
