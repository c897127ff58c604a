/*
 * Queues an import of a geometry file into the work session, followed by a clear-all-problems
 * task, and returns one shared token. It finds the work-piece data session of the active window's
 * document and queues the import on that session's parent task factory. It then queues the problem
 * clearing on the work-piece session itself.
 */
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.DesignInfrastructure;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign
{
    public static class TcImportHelper
    {
        public static TcTaskToken ImportPart(string importFilePath)
        {
            var wm = TcComponentRegistry.Instance.GetRegisteredComponent<TiWindowManager>();
            var activeViewModelDataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>()
                .GetDataSession(wm.ActiveWindow.Document.Id, TeTechnologyContext.WorkPiece);
            var parent = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionTree>().GetParent(activeViewModelDataSession);

            var identification = new TcTaskTypeIdentification("Import_Part_In_Work");
            // The import starts with an empty list of process data objects and receives only the
            // file path.
            var taskParam = new TcImportGeometryInWorkTaskParam(new List<ProcessDataModel.TcPDMObject>(), importFilePath);
            // The same token is passed to both queued tasks and returned to the caller.
            var token = new TcTaskToken(true);

            parent.TaskFactory.CreateAndQueueTask(
                identification, taskParam, token, true);

            // This task is queued on the work-piece session, not its parent, and it takes no task
            // parameter.
            activeViewModelDataSession.TaskFactory.CreateAndQueueTask(new TcTaskTypeIdentification("DFM_Clear_All_Problems_Task"), null, token, true);

            return token;
        }
    }
}
