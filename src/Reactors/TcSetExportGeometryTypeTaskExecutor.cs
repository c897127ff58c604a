/*
 * Handles an export-geometry-type change task in the design context only, through a public Execute
 * that implicitly implements TiDesignCadTask. The private method prepares node data and reads the
 * order info from PDM. It applies the export geometry type to the base-class CadPart using the CAD
 * parameter and that order info. It then updates the 2D export-plane warning, marks the part
 * invalid, refreshes problem status, adds a validation problem and commits.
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
    [TcTaskTypeIdentification("Export_Geometry_Type_Data_Task")]
    internal sealed class TcSetExportGeometryTypeTaskExecutor : TcCadTaskExecutorBase,TiDesignCadTask
    {
        [ImportingConstructor]
        public TcSetExportGeometryTypeTaskExecutor(
            TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        public void Execute(TiTask task)
        {
            SetUse2DExportPlaneData(task);
        }

        private void SetUse2DExportPlaneData(TiTask task)
        {
            // Null when AdditionalParam is not a TcCADParam; the calls below receive it unchecked.
            var cadParam = task.AdditionalParam as TcCADParam;

            // Prepares the base-class CadPart and NodeInfo that are used further down.
            InitializeDesignNodeData();

            // Order info is fetched with a false argument, unlike the true used when parts are
            // fetched elsewhere; it is passed to the property change.
            var orderinfo = this.PDMAccessor.GetPDMObject<TcOrderInfo>(false);

            this.CadPart.ChangeExportGeometryTypeProperty(cadParam, orderinfo);

            // Runs after the property change so the warning is based on the updated part; NodeInfo
            // is the base-class member.
            Update2DExportPlaneDataUsedWarning(cadParam, CadPart, NodeInfo);

            // Only IsValid is changed here; unlike the deduction and K-factor executors, IsDirty
            // is left as it is.
            CadPart.IsValid = false;
            UpdateProblemStatus();
            AddValidationProblem();
            UpdateAndCommitCadPart(CadPart);


        }
    }
}
