/*
 * Task executor class tagged with the Use_2D_Export_Plane_Data_Task identifier, built through MEF
 * with the same three dependencies as the other CAD task executors.
 */
using System.ComponentModel.Composition;
using Valdano.DradaRio.BoostDesign.Interfaces;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    [TcTaskTypeIdentification("Use_2D_Export_Plane_Data_Task")]
    internal sealed class TcSetUse2DExportPlaneGeometryTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        /// <summary>
        /// MEF supplies the reactor core, CAD model and PDM accessor here, all passed straight to
        /// the base class.
        /// </summary>
        [ImportingConstructor]
        public TcSetUse2DExportPlaneGeometryTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        public void Execute(TiTask task)
        {
        }
    }
}
