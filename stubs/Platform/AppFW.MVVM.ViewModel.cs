// Replacement for the maker's platform (Valdano.DradaRio.AppFW.MVVM.ViewModel): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.CommandFilter;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.StartupComponent;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.MVVM;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.WorkFlowController;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.AppFW.MVVM.ViewModel
{
    public interface TiDataSession
    {
        Guid SessionId { get; }

        TeTechnologyContext TechnologyContext { get; }

        TiDataScope DataScope { get; }

        TiInteractionResourceManager InteractionResourceManager { get; }

        TiTaskFactory TaskFactory { get; }

        TcViewModelRepository ViewModelRepository { get; }

        bool IsFabContainsGeoFile();

        void Connect();

        void DisConnect();

        void CleanUp();

        void SwitchContext();
    }

    /// <summary>The view models of a data session: its own and the ones it shares with others, found by type.</summary>
    public class TcViewModelRepository
    {
        private readonly List<TiViewModel> mViewModels = new List<TiViewModel>();
        private readonly List<TiViewModel> mSharedViewModels = new List<TiViewModel>();

        public IEnumerable<TiViewModel> ViewModels => mViewModels.Concat(mSharedViewModels);

        public void AddViewModel(TiViewModel viewModel) => mViewModels.Add(viewModel);

        public void AddSharedViewModel(TiViewModel viewModel) => mSharedViewModels.Add(viewModel);

        public T GetViewModel<T>() where T : class => ViewModels.OfType<T>().FirstOrDefault();

        public void ActivateAll() => ViewModels.ToList().ForEach(v => v.Activate());

        public void DeactivateAll() => ViewModels.ToList().ForEach(v => v.Deactivate());

        public void CleanupAll()
        {
            ViewModels.ToList().ForEach(v => v.Cleanup());
            mViewModels.Clear();
            mSharedViewModels.Clear();
        }
    }

    /// <summary>
    /// A data session: the data scope of one document with its interaction resources, task factory and view models.
    /// Connect activates the view models and listens to the workflow's PDM manager, the user task generator and the
    /// context menu; DisConnect stops that.
    /// </summary>
    public abstract class TcDataSessionBase : TiDataSession, ViewManagement.TiCanSave
    {
        protected TcDataSessionBase(Guid sessionId, TiDataScope dataScope, TiInteractionResourceManager interactionResourceManager, TiTaskFactory taskFactory,
            TiAssociationManager associationManager, TcWorkflowController workflowController)
        {
            SessionId = sessionId;
            DataScope = dataScope;
            InteractionResourceManager = interactionResourceManager;
            TaskFactory = taskFactory;
            AssociationManager = associationManager;
            WorkflowController = workflowController;
        }

        public Guid SessionId { get; }

        public TeTechnologyContext TechnologyContext { get; set; } = TeTechnologyContext.Design;

        public TiDataScope DataScope { get; }

        public TiInteractionResourceManager InteractionResourceManager { get; }

        public TiTaskFactory TaskFactory { get; }

        public TiAssociationManager AssociationManager { get; }

        public TcWorkflowController WorkflowController { get; }

        public TcViewModelRepository ViewModelRepository { get; } = new TcViewModelRepository();

        public TeCADConfiguration CustomObjectFactoryConfigurationName { get; set; }

        /// <summary>The GEO file of the part in the fabrication data, when it has one.</summary>
        public string FabGeoFilePath { get; set; }

        public bool IsFabContainsGeoFile() => !string.IsNullOrEmpty(FabGeoFilePath) && System.IO.File.Exists(FabGeoFilePath);

        public bool IsConnected { get; private set; }

        public bool HasPersistedCustomObject { get; private set; }

        public virtual void Connect()
        {
            if (IsConnected)
            {
                return;
            }

            IsConnected = true;
            if (WorkflowController?.PDMManager != null)
            {
                WorkflowController.PDMManager.NodeChanged += OnPDMManagerNodeEvent;
            }

            var contextMenuHelper = TcContextMenuHelper.Instance;
            contextMenuHelper.ContextMenuOpening += WindowContextMenuOpening;
            contextMenuHelper.CommandFilterSet += OnCommandFilterSet;
            ViewModelRepository.ActivateAll();
        }

        public virtual void DisConnect()
        {
            if (!IsConnected)
            {
                return;
            }

            IsConnected = false;
            if (WorkflowController?.PDMManager != null)
            {
                WorkflowController.PDMManager.NodeChanged -= OnPDMManagerNodeEvent;
            }

            TcContextMenuHelper.Instance.ContextMenuOpening -= WindowContextMenuOpening;
            TcContextMenuHelper.Instance.CommandFilterSet -= OnCommandFilterSet;
            ViewModelRepository.DeactivateAll();
        }

        public virtual void CleanUp()
        {
            DisConnect();
            ViewModelRepository.CleanupAll();
        }

        public virtual void SwitchContext()
        {
            TcComponentRegistry.Instance.GetRegisteredComponent<TiContextManager>()?.ActivateContext(TechnologyContext);
        }

        public virtual void CreatePersistedCustomObject() => HasPersistedCustomObject = true;

        protected void SubscribeUserTaskEvents()
        {
            var generator = TcComponentRegistry.Instance.GetRegisteredComponent<TiUserTaskGenerator>();
            if (generator != null)
            {
                generator.UserTaskCreated -= OnUserTaskCreated;
                generator.UserTaskCreated += OnUserTaskCreated;
            }
        }

        protected void UnsubscribeUserTaskEvents()
        {
            var generator = TcComponentRegistry.Instance.GetRegisteredComponent<TiUserTaskGenerator>();
            if (generator != null)
            {
                generator.UserTaskCreated -= OnUserTaskCreated;
            }
        }

        protected virtual void OnPDMManagerNodeEvent(object sender, TcPDMManagerEventArgs e)
        {
        }

        protected virtual void WindowContextMenuOpening(object sender, TcContextMenuEventArgs e)
        {
        }

        protected virtual void OnCommandFilterSet(object sender, TcCommandFilterEventArgs e)
        {
        }

        /// <summary>Tasks created for the user are kept by the session until they are done.</summary>
        protected virtual void OnUserTaskCreated(object sender, TcUserTaskCreatedEventArgs e)
        {
            if (e?.UserTask != null)
            {
                UserTasks.Add(e.UserTask);
            }
        }

        public IList<TiUserTask> UserTasks { get; } = new List<TiUserTask>();

        /// <summary>The parts saved from this session's document into its solution, with the assembly structure saved last.</summary>
        public IList<SpaceClaimInfra.GeometryFramework.TcPartInfo> SavedParts { get; } = new List<SpaceClaimInfra.GeometryFramework.TcPartInfo>();

        public byte[] SavedAssemblyXml { get; private set; }

        public void CreateParts(ICollection<SpaceClaimInfra.GeometryFramework.TcPartInfo> parts)
        {
            foreach (var part in parts)
            {
                SavedParts.Add(part);
            }
        }

        public void SaveAssembly(DocumentManagement.TiDocument solutionDocument, ICollection<SpaceClaimInfra.GeometryFramework.TcPartInfo> parts, byte[] assemblyXml)
        {
            CreateParts(parts);
            SavedAssemblyXml = assemblyXml;
        }
    }

    public interface TiDataSessionManager
    {
        TiDataSession CurrentDataSession { get; }

        IEnumerable<TiDataSession> DataSessions { get; }

        TiDataSession GetDataSession(Uri rootPartUri);

        TiDataSession GetDataSession(Uri rootPartUri, TeTechnologyContext context);

        TiDataSession GetDataSession(Guid sessionId, TeTechnologyContext context);

        TiDataSession GetDataSession(string key, TeTechnologyContext context);

        IEnumerable<TiDataSession> GetDataSession(TeTechnologyContext context);

        void AddDataSession(TiDataSession dataSession, TiDataSession parent = null);

        void RemoveDataSession(TiDataSession dataSession);

        void SetCurrentDataSession(TiDataSession dataSession);
    }

    public interface TiDataSessionTree
    {
        TiDataSession GetParent(TiDataSession dataSession);
    }

    /// <summary>The parent of each data session; a session without a parent is its own root.</summary>
    public class TcDataSessionTree : TiDataSessionTree
    {
        protected readonly Dictionary<TiDataSession, TiDataSession> mParents = new Dictionary<TiDataSession, TiDataSession>();

        public TiDataSession GetParent(TiDataSession dataSession) =>
            dataSession != null && mParents.TryGetValue(dataSession, out var parent) ? parent ?? dataSession : null;
    }

    /// <summary>
    /// Keeps the data sessions by the root part URI of their scope, with their parent session. The current session is
    /// the one made current last; making a session current disconnects the one before and connects it. The sessions
    /// follow the host: every open document gets one from the technology agent, and the session of the active
    /// window's document is the current one.
    /// </summary>
    public class TcDataSessionManager : TcDataSessionTree, TiDataSessionManager
    {
        private readonly List<TiDataSession> mSessions = new List<TiDataSession>();
        private TiDataSession mCurrentDataSession;
        private Document mCurrentDocument;
        private bool mSynchronizing;

        public TiDataSession CurrentDataSession
        {
            get
            {
                SynchronizeWithHost();
                return mCurrentDataSession;
            }
        }

        public IEnumerable<TiDataSession> DataSessions
        {
            get
            {
                SynchronizeWithHost();
                return mSessions.ToList();
            }
        }

        public TiDataSession GetDataSession(Uri rootPartUri) => DataSessions.FirstOrDefault(s => rootPartUri != null && s.DataScope?.RootPartUri == rootPartUri);

        public TiDataSession GetDataSession(Uri rootPartUri, TeTechnologyContext context) =>
            DataSessions.FirstOrDefault(s => rootPartUri != null && s.DataScope?.RootPartUri == rootPartUri && s.TechnologyContext == context) ?? GetDataSession(rootPartUri);

        /// <summary>The id is a session's id or the id of the document the session is of.</summary>
        public TiDataSession GetDataSession(Guid id, TeTechnologyContext context)
        {
            var document = TcComponentRegistry.Instance.GetRegisteredComponent<DocumentManagement.TiDocumentManager>()?.Documents.FirstOrDefault(d => d.Id == id);
            return DataSessions.FirstOrDefault(s => s.SessionId == id) ?? (document == null ? null : GetDataSession(document.Uri, context));
        }

        public IEnumerable<TiDataSession> GetDataSession(TeTechnologyContext context) => DataSessions.Where(s => s.TechnologyContext == context).ToList();

        /// <summary>The key is a session id or the text of a root part URI.</summary>
        public TiDataSession GetDataSession(string key, TeTechnologyContext context)
        {
            if (Guid.TryParse(key, out var id))
            {
                return GetDataSession(id, context);
            }

            return Uri.TryCreate(key ?? string.Empty, UriKind.RelativeOrAbsolute, out var uri) ? GetDataSession(uri, context) : null;
        }

        public void AddDataSession(TiDataSession dataSession, TiDataSession parent = null)
        {
            if (dataSession != null && !mSessions.Contains(dataSession))
            {
                mSessions.Add(dataSession);
                mParents[dataSession] = parent;
            }
        }

        public void RemoveDataSession(TiDataSession dataSession)
        {
            if (dataSession != null && mSessions.Remove(dataSession))
            {
                mParents.Remove(dataSession);
                if (mCurrentDataSession == dataSession)
                {
                    mCurrentDataSession = null;
                    mCurrentDocument = null;
                }

                dataSession.CleanUp();
            }
        }

        public void SetCurrentDataSession(TiDataSession dataSession)
        {
            if (mCurrentDataSession == dataSession)
            {
                return;
            }

            mCurrentDataSession?.DisConnect();
            AddDataSession(dataSession);
            mCurrentDataSession = dataSession;
            dataSession?.Connect();
            dataSession?.SwitchContext();
        }

        private void SynchronizeWithHost()
        {
            var agent = TcComponentRegistry.Instance.GetRegisteredComponent<TcTechnologyAgentBase>();
            if (mSynchronizing || agent == null)
            {
                return;
            }

            mSynchronizing = true;
            try
            {
                foreach (var document in Document.AllDocuments.ToList())
                {
                    agent.GetOrCreateSession(document);
                }

                var active = Window.ActiveWindow?.Document;
                if (active != null && active != mCurrentDocument)
                {
                    mCurrentDocument = active;
                    SetCurrentDataSession(agent.GetOrCreateSession(active));
                }
            }
            finally
            {
                mSynchronizing = false;
            }
        }
    }
}
