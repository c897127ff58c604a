/*
 * Handles a bend-method change task in both the design and the manufacturing context, and both
 * explicit Execute implementations send the task to SetBendMethod. Unlike the deduction executor,
 * it skips node-data setup. It fetches the part straight from the PDM accessor, applies
 * ChangeBendMethod with the task's CAD parameter and commits that same part object. It changes no
 * validity or dirty flags and adds no validation problems.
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
    [TcTaskTypeIdentification("C0BDFA6F-CD1B-4764-8E60-3B408A5D0C5F")]
    internal sealed class TcSetBendMethodTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        [ImportingConstructor]
        public TcSetBendMethodTaskExecutor(
            TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        void TiDesignCadTask.Execute(TiTask task)
        {
            SetBendMethod(task);
        }

        void TiMfgCadTask.Execute(TiTask task)
        {
            SetBendMethod(task);
        }

        private void SetBendMethod(TiTask task)
        {
            // Null when AdditionalParam is not a TcCADParam; ChangeBendMethod receives it
            // unchecked.
            var cadParam = task.AdditionalParam as TcCADParam;

            // This local part is used instead of the base-class CadPart and is not null-checked
            // before use.
            var cadPart = this.PDMAccessor.GetPDMObject<TcCADPart>(true);
            cadPart.ChangeBendMethod(cadParam);

            // Commits the same object that was changed, so the bend-method change is what gets
            // stored.
            this.UpdateAndCommitCadPart(cadPart);
        }
    }
}
