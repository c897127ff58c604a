/*
 * Reacts to geometry-definition attribute changes by queuing a Part_Geometry_Changed task with no
 * parameter on the current design data session's task factory. It does nothing if there is no
 * session or factory.
 */
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign.CustomAttributeUpdaters
{
    public class TcGeometryDefinitionAttributePDMUpdater : TiCustomAttributePDMUpdater
    {
        public void UpdatePDMData()
        {
            var dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession as TcDesignDataSession;
            if (dataSession == null || dataSession.TaskFactory == null)
            {
                return;
            }
            // The cast gives the null argument the TcTaskParam type, and the last argument is
            // false where the 2D form updater passes true.
            dataSession.TaskFactory.CreateAndQueueTask(new TcTaskTypeIdentification("Part_Geometry_Changed"), (TcTaskParam)null, false);
        }
    }
}
