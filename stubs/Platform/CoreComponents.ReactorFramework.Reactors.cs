// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.Interface.ReactorFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.DataScope;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.WorkflowController;

namespace Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors
{
    public interface TiReactorInfo
    {
        string Name { get; }

        Uri ActivationUri { get; set; }

        IList<Uri> OutputUriList { get; }
    }

    public class TcReactorInfo : TiReactorInfo
    {
        public TcReactorInfo(string name, Uri activationUri, IEnumerable<Uri> outputUris)
        {
            Name = name;
            ActivationUri = activationUri;
            OutputUriList = outputUris?.ToList() ?? new List<Uri>();
        }

        public string Name { get; }

        public Uri ActivationUri { get; set; }

        public IList<Uri> OutputUriList { get; }
    }

    // Holds the objects of one document in nodes and the problems recorded for them.
    public class TcPDMManager : TiPDMManager
    {
        private readonly Dictionary<Uri, TcPDMObject> mNodes = new Dictionary<Uri, TcPDMObject>();
        private readonly Dictionary<TcPDMObject, List<TiProblem>> mProblems = new Dictionary<TcPDMObject, List<TiProblem>>(TcIdentityComparer.Instance);
        private readonly HashSet<TcPDMObject> mLocked = new HashSet<TcPDMObject>(TcIdentityComparer.Instance);
        private readonly Dictionary<Uri, object> mChangeInfos = new Dictionary<Uri, object>();

        public TcPDMManager(Uri rootUri, TcProblemRepository problemRepository = null)
        {
            RootUri = rootUri;
            ProblemRepository = problemRepository ?? new TcProblemRepository();
        }

        public Uri RootUri { get; }

        public static Uri ChildUri(Uri parent, string name) => new Uri(parent.AbsoluteUri.TrimEnd('/') + "/" + name);

        public TcProblemRepository ProblemRepository { get; }

        public IEnumerable<TcPDMObject> Objects => mNodes.Values;

        public IEnumerable<TiProblem> Problems => mProblems.Values.SelectMany(problems => problems);

        public event EventHandler<TcPDMManagerEventArgs> NodeChanged;

        public Uri GetNodeUri(TcPDMObject pdmObject) => mNodes.FirstOrDefault(node => ReferenceEquals(node.Value, pdmObject)).Key;

        public TcPDMObject GetObject(Uri nodeUri) => nodeUri != null && mNodes.TryGetValue(nodeUri, out var pdmObject) ? pdmObject : null;

        public T GetObject<T>(Uri scopeUri) where T : TcPDMObject =>
            mNodes.Where(node => scopeUri == null || node.Key.AbsoluteUri.StartsWith(scopeUri.AbsoluteUri, StringComparison.Ordinal))
                .Select(node => node.Value).OfType<T>().FirstOrDefault();

        public TsNodeInfo GetNodeInfo(TcPDMObject pdmObject)
        {
            var nodeUri = GetNodeUri(pdmObject);
            return new TsNodeInfo
            {
                NodeUri = nodeUri,
                Problems = GetProblems(pdmObject).ToList(),
                IsWriteLocked = IsWriteLocked(pdmObject),
                ChangeInfo = nodeUri != null && mChangeInfos.TryGetValue(nodeUri, out var changeInfo) ? changeInfo : null
            };
        }

        public void SetData(Uri nodeUri, TcPDMObject pdmObject, object changeInfo = null)
        {
            mChangeInfos[nodeUri] = changeInfo;
            var previous = GetObject(nodeUri);
            if (previous != null && !ReferenceEquals(previous, pdmObject) && mProblems.TryGetValue(previous, out var problems))
            {
                mProblems.Remove(previous);
                mProblems[pdmObject] = problems;
            }
            var oldUri = GetNodeUri(pdmObject);
            if (oldUri != null && oldUri != nodeUri)
            {
                mNodes.Remove(oldUri);
            }
            mNodes[nodeUri] = pdmObject;
            NodeChanged?.Invoke(this, new TcPDMManagerEventArgs(nodeUri, TePDMNodeEvent.Updated));
        }

        public void DeleteNode(Uri nodeUri)
        {
            var pdmObject = GetObject(nodeUri);
            if (pdmObject == null)
            {
                return;
            }
            ClearProblems(pdmObject);
            mLocked.Remove(pdmObject);
            mNodes.Remove(nodeUri);
            mChangeInfos.Remove(nodeUri);
            NodeChanged?.Invoke(this, new TcPDMManagerEventArgs(nodeUri, TePDMNodeEvent.Deleted));
        }

        public bool IsWriteLocked(TcPDMObject pdmObject) => pdmObject != null && mLocked.Contains(pdmObject);

        public void SetWriteLock(TcPDMObject pdmObject, bool locked)
        {
            if (pdmObject == null)
            {
                return;
            }
            if (locked)
            {
                mLocked.Add(pdmObject);
            }
            else
            {
                mLocked.Remove(pdmObject);
            }
        }

        public IEnumerable<TiProblem> GetProblems(TcPDMObject pdmObject) =>
            pdmObject != null && mProblems.TryGetValue(pdmObject, out var problems) ? problems : Enumerable.Empty<TiProblem>();

        public void AddProblem(TcPDMObject pdmObject, TiProblem problem)
        {
            if (pdmObject == null || problem == null)
            {
                return;
            }
            if (!mProblems.TryGetValue(pdmObject, out var problems))
            {
                mProblems[pdmObject] = problems = new List<TiProblem>();
            }
            if (!problems.Contains(problem))
            {
                problems.Add(problem);
                ProblemRepository.Record(problem);
            }
        }

        public void RemoveProblem(TcPDMObject pdmObject, TiProblem problem)
        {
            if (pdmObject != null && mProblems.TryGetValue(pdmObject, out var problems))
            {
                foreach (var removed in problems.Where(p => p.Equals(problem)).ToList())
                {
                    problems.Remove(removed);
                    ProblemRepository.Remove(removed);
                }
            }
        }

        public void ClearProblems(TcPDMObject pdmObject, TcTaskTypeIdentification problemId = null)
        {
            if (pdmObject != null && mProblems.TryGetValue(pdmObject, out var problems))
            {
                foreach (var removed in problems.Where(p => problemId == null || p.ProblemId == problemId).ToList())
                {
                    problems.Remove(removed);
                    ProblemRepository.Remove(removed);
                }
            }
        }
    }

    // Counts the reactor tasks running, so the user can be shown that the application is busy.
    public sealed class TcBusyIndicatorHandler
    {
        private int mRunningTasks;

        public static TcBusyIndicatorHandler Instance { get; } = new TcBusyIndicatorHandler();

        public event EventHandler BusyChanged;

        public void RegisterTask()
        {
            if (mRunningTasks++ == 0)
            {
                BusyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void DeregisterTask()
        {
            if (mRunningTasks > 0 && --mRunningTasks == 0)
            {
                BusyChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    // Process data objects are told apart by identity, whatever equality they define.
    internal sealed class TcIdentityComparer : IEqualityComparer<TcPDMObject>
    {
        public static readonly TcIdentityComparer Instance = new TcIdentityComparer();

        public bool Equals(TcPDMObject x, TcPDMObject y) => ReferenceEquals(x, y);

        public int GetHashCode(TcPDMObject obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
    }

    // A reactor's access to the process data: reads objects, commits them to nodes, locks them and records their problems.
    public class TcPDMAccessor
    {
        public TcPDMAccessor(TiPDMManager pdmManager, TiReactorInfo reactorInfo)
        {
            PDMManager = pdmManager;
            ReactorInfo = reactorInfo;
            ActivationUri = reactorInfo?.ActivationUri;
        }

        public TiPDMManager PDMManager { get; }

        public TiReactorInfo ReactorInfo { get; }

        public Uri ActivationUri { get; private set; }

        public void SetActivationUri(Uri activationUri) => ActivationUri = activationUri;

        public T GetPDMObject<T>(bool readPDM = false) where T : TcPDMObject => PDMManager.GetObject<T>(PDMManager.RootUri);

        public T GetPDMObject<T>(bool readPDM, out TsNodeInfo nodeInfo) where T : TcPDMObject
        {
            var pdmObject = GetPDMObject<T>(readPDM);
            nodeInfo = PDMManager.GetNodeInfo(pdmObject);
            return pdmObject;
        }

        public void CommitData<T>(T pdmObject, Uri uri, TiTaskToken taskToken) where T : TcPDMObject
        {
            if (pdmObject == null)
            {
                return;
            }
            var nodeUri = uri ?? PDMManager.GetNodeUri(pdmObject) ?? TcPDMManager.ChildUri(PDMManager.RootUri, typeof(T).Name);
            PDMManager.SetWriteLock(pdmObject, false);
            PDMManager.SetData(nodeUri, pdmObject);
        }

        public void ReplaceData<T>(T oldObject, T newObject) where T : TcPDMObject
        {
            var nodeUri = PDMManager.GetNodeUri(oldObject);
            if (nodeUri != null && newObject != null)
            {
                PDMManager.SetData(nodeUri, newObject);
            }
        }

        public void GetWriteLock(TcPDMObject pdmObject) => PDMManager.SetWriteLock(pdmObject, true);

        public void ReleaseNode<T>() where T : TcPDMObject
        {
            foreach (var pdmObject in PDMManager.Objects.OfType<T>().ToList())
            {
                PDMManager.SetWriteLock(pdmObject, false);
            }
        }

        public void AddProblemFor(TcPDMObject pdmObject, TiProblem problem) => PDMManager.AddProblem(pdmObject, problem);

        public void AddProblemFor(TcPDMObject pdmObject, IEnumerable<TiProblem> problems)
        {
            foreach (var problem in problems.ToList())
            {
                PDMManager.AddProblem(pdmObject, problem);
            }
        }

        public void RemoveProblemFor(TcPDMObject pdmObject, TiProblem problem) => PDMManager.RemoveProblem(pdmObject, problem);

        public void RemoveProblemFor(TcPDMObject pdmObject, IEnumerable<TiProblem> problems)
        {
            foreach (var problem in problems.ToList())
            {
                PDMManager.RemoveProblem(pdmObject, problem);
            }
        }

        public void ClearAllProblemsFor(TcPDMObject pdmObject) => PDMManager.ClearProblems(pdmObject);

        public void ClearAllProblemsFor(TcPDMObject pdmObject, TcTaskTypeIdentification problemId) => PDMManager.ClearProblems(pdmObject, problemId);
    }

    public static class TcPDMAccessorExtensions
    {
        public static T GetPDMObject<T>(this TcPDMAccessor accessor, bool readPDM, ref TsNodeInfo nodeInfo) where T : TcPDMObject
        {
            var pdmObject = accessor.GetPDMObject<T>(readPDM, out var info);
            nodeInfo = info;
            return pdmObject;
        }
    }

    // Base of every reactor: created for one document's process data, it runs the tasks registered for its task types.
    public abstract class TcReactorCore : INotifyPropertyChanged
    {
        private readonly Dictionary<TcTaskTypeIdentification, Action<TiTask>> mTasks = new Dictionary<TcTaskTypeIdentification, Action<TiTask>>();

        protected TcReactorCore(TiReactorInfo reactorInfo, TiPDMManager pdmManager)
        {
            ReactorInfo = reactorInfo;
            PDMManager = pdmManager;
            PDMAccessor = new TcPDMAccessor(pdmManager, reactorInfo);
            DataScope = new TcDataScope(pdmManager, pdmManager?.RootUri);
        }

        public TiReactorInfo ReactorInfo { get; }

        public TiPDMManager PDMManager { get; }

        public TcPDMAccessor PDMAccessor { get; }

        public TiDataScope DataScope { get; }

        public TiTaskToken TaskToken { get; set; }

        public IList<TcTaskTypeIdentification> ProblemIds { get; } = new List<TcTaskTypeIdentification>();

        public bool IsExecuting { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public bool CanExecute(TcTaskTypeIdentification taskType) => taskType != null && mTasks.ContainsKey(taskType);

        protected void RegisterTask(TcTaskTypeIdentification taskType, Action<TiTask> execute) => mTasks[taskType] = execute;

        protected void ExecuteTask(TiTask task)
        {
            if (task != null && mTasks.TryGetValue(task.TaskInfo.TaskTypeIdentification, out var execute))
            {
                var wasExecuting = IsExecuting;
                IsExecuting = true;
                try
                {
                    execute(task);
                }
                finally
                {
                    IsExecuting = wasExecuting;
                }
            }
        }

        public virtual bool SetUpReactorData(TiPDMManager pdmManager, IEnumerable<Uri> activationUriColl)
        {
            var activationUri = activationUriColl?.FirstOrDefault();
            if (activationUri != null)
            {
                PDMAccessor.SetActivationUri(activationUri);
                ReactorInfo.ActivationUri = activationUri;
            }
            return pdmManager != null;
        }

        public abstract bool AbortReactor(TiTask task);

        public abstract void ExecuteReactor();

        public abstract void ExecuteReactor(TiTask task);

        public abstract void HandleNodeDeleted(TiPDMManagerEventData pdmManagerEventData);

        public abstract void HandleNodeUpdate(TiPDMManagerEventData pdmManagerEventData, TcUpdateEventInfo uriInfo);

        public abstract bool IsTaskCompleted(TcTaskToken taskToken, TiTask task);

        public abstract bool StopExecution(bool processingComplete);
    }
}
