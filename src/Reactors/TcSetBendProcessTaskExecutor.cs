/*
 * Handles a bend process-status change task in both the design and the manufacturing context by
 * sending both Execute implementations to one method. That method fetches the part from the PDM
 * accessor and applies the status from the task's CAD parameter. It then checks bend angles and
 * commits the part. Bend angles are checked after the status change, so the check sees the new
 * status.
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
    [TcTaskTypeIdentification("F6BDA48C-37E5-4A89-9EA0-D3D610E239BD")]
    internal sealed class TcSetBendProcessTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        [ImportingConstructor]
        public TcSetBendProcessTaskExecutor(
            TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        void TiDesignCadTask.Execute(TiTask task)
        {
            SetBendProcessStatus(task);
        }

        void TiMfgCadTask.Execute(TiTask task)
        {
            SetBendProcessStatus(task);
        }

        private void SetBendProcessStatus(TiTask task)
        {
            // Null when AdditionalParam is not a TcCADParam; ApplyProcessStatus receives it
            // unchecked.
            var cadParam = task.AdditionalParam as TcCADParam;

            // This local is named CadPart, so inside this method it hides the inherited CadPart
            // member; every use below refers to the fetched object.
            var CadPart = this.PDMAccessor.GetPDMObject<TcCADPart>(true);
            CadPart.ApplyProcessStatus(cadParam);
            if (CadPart != null)
            {
                // Runs only after the process status is applied, so the angles are checked against
                // the updated part.
                this.ValidateBendAngles(CadPart);
            }

            this.UpdateAndCommitCadPart(CadPart);
        }
    }
}
