// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.PDMManager): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.CoreComponents.Interface.PDMManager
{
    public enum TePDMNodeEvent
    {
        Updated,
        Deleted
    }

    public class TcPDMManagerEventArgs : EventArgs
    {
        public TcPDMManagerEventArgs(Uri nodeUri, TePDMNodeEvent nodeEvent)
        {
            NodeUri = nodeUri;
            NodeEvent = nodeEvent;
        }

        public Uri NodeUri { get; }

        public TePDMNodeEvent NodeEvent { get; }
    }

    public struct TsNodeInfo
    {
        public Uri NodeUri { get; set; }

        public IEnumerable<TiProblem> Problems { get; set; }

        public bool IsWriteLocked { get; set; }

        public object ChangeInfo { get; set; }
    }

    // The process data of one document: objects stored under node uris, with the problems recorded for each object.
    public interface TiPDMManager
    {
        Uri RootUri { get; }

        IEnumerable<TcPDMObject> Objects { get; }

        IEnumerable<TiProblem> Problems { get; }

        Uri GetNodeUri(TcPDMObject pdmObject);

        TcPDMObject GetObject(Uri nodeUri);

        T GetObject<T>(Uri scopeUri) where T : TcPDMObject;

        TsNodeInfo GetNodeInfo(TcPDMObject pdmObject);

        void SetData(Uri nodeUri, TcPDMObject pdmObject, object changeInfo = null);

        void DeleteNode(Uri nodeUri);

        bool IsWriteLocked(TcPDMObject pdmObject);

        void SetWriteLock(TcPDMObject pdmObject, bool locked);

        IEnumerable<TiProblem> GetProblems(TcPDMObject pdmObject);

        void AddProblem(TcPDMObject pdmObject, TiProblem problem);

        void RemoveProblem(TcPDMObject pdmObject, TiProblem problem);

        void ClearProblems(TcPDMObject pdmObject, TcTaskTypeIdentification problemId = null);

        event EventHandler<TcPDMManagerEventArgs> NodeChanged;
    }

    public class TcNodeNotFoundException : Exception
    {
        public TcNodeNotFoundException(string message)
            : base(message)
        {
        }
    }

    public class TcDeletedNodeAccessException : Exception
    {
        public TcDeletedNodeAccessException(string message)
            : base(message)
        {
        }
    }
}
