// Replacement for the maker's platform (Valdano.DradaRio.DesignInfrastructure): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.Interface.ReactorFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.WorkflowController;

namespace Valdano.DradaRio.DesignInfrastructure
{
    // The platform's import into a document's work piece: the file's contours and bend lines become design curves of the document's main part,
    // and the file becomes the designed part's import; that change of the design node has its reactors rebuild the part.
    public class TcImportPartInWorkReactor : TcReactorCore
    {
        public TcImportPartInWorkReactor(TiReactorInfo reactorInfo, TiPDMManager pdmManager)
            : base(reactorInfo, pdmManager)
        {
            RegisterTask(new TcTaskTypeIdentification("Import_Part_In_Work"), Import);
        }

        public override bool AbortReactor(TiTask task) => true;

        public override void ExecuteReactor()
        {
        }

        public override void ExecuteReactor(TiTask task) => ExecuteTask(task);

        public override void HandleNodeDeleted(TiPDMManagerEventData pdmManagerEventData)
        {
        }

        public override void HandleNodeUpdate(TiPDMManagerEventData pdmManagerEventData, TcUpdateEventInfo uriInfo)
        {
        }

        public override bool IsTaskCompleted(TcTaskToken taskToken, TiTask task) => true;

        public override bool StopExecution(bool processingComplete) => true;

        private void Import(TiTask task)
        {
            var document = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>()?.GetDocument(PDMManager.RootUri);
            if (task.AdditionalParam is TcImportGeometryInWorkTaskParam param && document?.MainPart != null)
            {
                TcImport.Create(new TcImportInput(param.FilePath), null).CreateGeometry(document.MainPart);
                var designedPart = PDMManager.GetObject(PDMManager.RootUri) as TcDesignedPart;
                if (designedPart != null)
                {
                    designedPart.ImportPartName = Path.GetFileName(param.FilePath);
                    PDMManager.SetData(PDMManager.RootUri, designedPart);
                }
            }
        }
    }

    public class TcImportGeometryInWorkTaskParam : TcTaskParam
    {
        public TcImportGeometryInWorkTaskParam(IEnumerable<TcPDMObject> associatedObjects, string filePath)
            : base(associatedObjects)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public override bool Equals(object obj) => obj is TcImportGeometryInWorkTaskParam other && other.FilePath == FilePath && base.Equals(obj);

        public override int GetHashCode() => FilePath?.GetHashCode() ?? 0;
    }

    public class TcImportErrorsReportingTaskParam : TcTaskParam
    {
        public TcImportErrorsReportingTaskParam(IEnumerable<TcPDMObject> associatedObjects, IEnumerable<TsGeoImportErrorData> errorElements)
            : base(associatedObjects)
        {
            ErrorElements = errorElements?.ToList() ?? new List<TsGeoImportErrorData>();
        }

        public IList<TsGeoImportErrorData> ErrorElements { get; }
    }
}
