// Replacement for the maker's platform (Valdano.DradaRio.DesignInfrastructure): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.DesignInfrastructure
{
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
