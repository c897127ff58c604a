/*
 * Handles a bend-radius change task in both the design and the manufacturing context, and both
 * Execute implementations call SetBendRadius. SetBendRadius fetches the part from the PDM accessor
 * and applies the radius from the task's CAD parameter. It then commits the part. It checks no
 * angles, adds no validation problems and sets no part flags.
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
    [TcTaskTypeIdentification("SheetMetal_Change_Bend_Radius_Task")]
    internal sealed class TcSetBendRadiusTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask,TiMfgCadTask
    {
        [ImportingConstructor]
        public TcSetBendRadiusTaskExecutor(
            TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        void TiDesignCadTask.Execute(TiTask task)
        {
            SetBendRadius(task)
                ;
        }

        void TiMfgCadTask.Execute(TiTask task)
        {
            SetBendRadius(task);
        }

        private void SetBendRadius(TiTask task)
        {
            // Null when AdditionalParam is not a TcCADParam; ChangeBendRadius receives it
            // unchecked.
            var cadParam = task.AdditionalParam as TcCADParam;

            // The local named CadPart hides the inherited CadPart member inside this method, so
            // the change and commit act on the freshly fetched object.
            var CadPart = this.PDMAccessor.GetPDMObject<TcCADPart>(true);
            CadPart.ChangeBendRadius(cadParam);

            // Commits the object changed above.
            this.UpdateAndCommitCadPart(CadPart);
        }
    }
}
