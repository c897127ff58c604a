/*
 * Reacts to a change of the 2D form definition attribute by queuing a Create_2DForm_Feature_Task
 * on the current design data session's task factory. If there is no design data session or no task
 * factory, it returns without queuing anything.
 */
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign.CustomAttributeUpdaters
{
    public class Tc2DFormDefinitionPDMUpdater : TiCustomAttributePDMUpdater
    {
        public void UpdatePDMData()
        {
            var dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession as TcDesignDataSession;
            if (dataSession == null || dataSession.TaskFactory == null)
            {
                return;
            }

            TiTaskFactory taskFactory = dataSession.TaskFactory;
            var wireCurves = new List<TcWireCurve>();

            // Both lists are passed empty, so the task gets no specific PDM objects or wire curves
            // from this updater.
            var createFormTaskParam = new TcCreate2DFormsTaskParam(new List<TcPDMObject>(), wireCurves, true);
            taskFactory.CreateAndQueueTask(new TcTaskTypeIdentification("Create_2DForm_Feature_Task"), createFormTaskParam, true);
        }
    }
}
