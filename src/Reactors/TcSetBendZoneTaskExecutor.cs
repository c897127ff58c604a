/*
 * Accepts a bend-zone task in both the design and the manufacturing context, but both Execute
 * implementations ignore the task argument and call a method with an empty body. Running this
 * executor reads no CAD parameter and fetches no part. It also changes, validates and commits
 * nothing.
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
    [TcTaskTypeIdentification("0A031CD2-3B51-4978-8E4B-B711CE040395")]
    internal sealed class TcSetBendZoneTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {

        [ImportingConstructor]
        public TcSetBendZoneTaskExecutor(
            TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        void TiDesignCadTask.Execute(TiTask task)
        {
            SetBendZoneTask();
        }

        void TiMfgCadTask.Execute(TiTask task)
        {
            SetBendZoneTask();
        }

        /// <summary>
        /// Being static, this method cannot reach instance members such as PDMAccessor or CadPart.
        /// </summary>
        private static void SetBendZoneTask()
        {
        }
    }

}
