// Replacement for the maker's platform (Valdano.DradaRio.AppFW.UserTaskFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.Common.InfrastructureInterface;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.DataScope;
using Valdano.DradaRio.CoreComponents.ReactorFramework.WorkFlowController;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.AppFW.UserTaskFramework
{
    /// <summary>Runs before a user task (a problem) is shown: highlights and orients what the task is about.</summary>
    public abstract class TcProblemPreExecution : TiTaskPreExecution
    {
        public TiUserTask ParentTask { get; set; }

        public TiObjectProvider ObjectProvider { get; set; }

        public virtual TeViewProjection Orientation => ObjectProvider?.Orientation ?? default(TeViewProjection);

        public virtual IEnumerable<TcPDMObject> SelectableObjects => ObjectProvider?.GetSelectableObjects() ?? Enumerable.Empty<TcPDMObject>();

        public abstract void PreExecute();
    }

    public interface TiPartInfo
    {
        Uri RootPartUri { get; }

        string PartName { get; }
    }

    public class TcSessionPartInfo : TiPartInfo
    {
        public TcSessionPartInfo(Uri rootPartUri, string partName)
        {
            RootPartUri = rootPartUri;
            PartName = partName;
        }

        public Uri RootPartUri { get; }

        public string PartName { get; }
    }

    /// <summary>The tool manager of a CAD session: its commands, selection and view navigation; resetting returns to the host's select tool.</summary>
    public class TcCadToolManager : TcToolManager
    {
        public TcCadToolManager(IEnumerable<TiCommand> commands, TiSelectionManager selectionManager, TiViewNavigationManager navigationManager, TiDataScope dataScope, TiPartInfo partInfo)
        {
            Commands = commands.Where(c => c != null).ToList();
            SelectionManager = selectionManager;
            NavigationManager = navigationManager;
            DataScope = dataScope;
            PartInfo = partInfo;
        }

        public IList<TiCommand> Commands { get; }

        public TiSelectionManager SelectionManager { get; }

        public TiViewNavigationManager NavigationManager { get; }

        public TiDataScope DataScope { get; }

        public TiPartInfo PartInfo { get; }
    }

    /// <summary>An object created on first use.</summary>
    public class TcLazyObject<T> where T : class, new()
    {
        private T mObject;

        public T Object => mObject ?? (mObject = new T());
    }

    /// <summary>
    /// A technology of the product. Started, it creates a data session for every document the host opens (its workflow
    /// controller with the add-in's reactors, data scope, interaction resources, task factory and user task generator)
    /// and makes the session of the active document the current one.
    /// </summary>
    public abstract class TcTechnologyAgentBase : TiAppRegistry
    {
        protected readonly TcLazyObject<TcProblemRepository> mProblemRepository = new TcLazyObject<TcProblemRepository>();
        protected readonly TcLazyObject<TcTaskTypeRepository> mStandardTasksRepository = new TcLazyObject<TcTaskTypeRepository>();
        protected readonly TcLazyObject<TcUserTaskInfoProviderRepository> mUserTaskInfoProviderRepository = new TcLazyObject<TcUserTaskInfoProviderRepository>();
        private readonly Dictionary<Document, TiDataSession> mSessions = new Dictionary<Document, TiDataSession>();

        protected TcTechnologyAgentBase(string reactorConfigurationFileName, string problemsFileName, string standardTasksFileName, string userTaskInfoProvidersFileName)
        {
            ReactorConfigurationFileName = reactorConfigurationFileName;
            ProblemsFileName = problemsFileName;
            StandardTasksFileName = standardTasksFileName;
            UserTaskInfoProvidersFileName = userTaskInfoProvidersFileName;
            // The problems the agent shows, each with the pre-executions that show it when the user picks it.
            foreach (var problem in TcTechnologyAgentConfiguration.Problems(problemsFileName))
            {
                var taskInfo = new TcTaskInfo(new TcTaskTypeIdentification((string)problem.Attribute("Id")));
                foreach (var preExecution in TcTechnologyAgentConfiguration.Types(problem, "PreExecution"))
                {
                    taskInfo.PreExecutions.Add((TiTaskPreExecution)Activator.CreateInstance(preExecution));
                }
                mStandardTasksRepository.Object.Register(taskInfo);
            }
            // The providers of the task types that ask the user for a value, each made for its task type.
            foreach (var provider in TcTechnologyAgentConfiguration.Elements(userTaskInfoProvidersFileName, "Provider"))
            {
                mUserTaskInfoProviderRepository.Object.Register((TiUserTaskInfoProvider)Activator.CreateInstance(TcTechnologyAgentConfiguration.Types(provider, "Type").Single(),
                    new TcTaskTypeIdentification((string)provider.Attribute("TaskType")), default(CoreComponents.Constants.TeTaskUserInputType)));
            }
        }

        public string ReactorConfigurationFileName { get; }

        public string ProblemsFileName { get; }

        public string StandardTasksFileName { get; }

        public string UserTaskInfoProvidersFileName { get; }

        public bool IsStarted { get; private set; }

        protected abstract TeTechnologyContext Context { get; }

        /// <summary>Creates an agent; its string constructor parameters (its configuration files) name the agent's
        /// configuration file, the agent's name with .xml, shipped beside the add-in; its user task info providers file is
        /// the agent's name with .UserTaskInfoProviders.xml.</summary>
        public static TcTechnologyAgentBase Create(Type agentType)
        {
            var constructor = agentType.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
            var arguments = constructor.GetParameters().Select(p => p.ParameterType != typeof(string) ? null
                : p.Name == "userTaskInfoProvidersFileName" ? agentType.Name + ".UserTaskInfoProviders.xml" : (object)(agentType.Name + ".xml")).ToArray();
            return (TcTechnologyAgentBase)constructor.Invoke(arguments);
        }

        public virtual void InitializeStartupComponent()
        {
        }

        public virtual void CleanupStartupComponent()
        {
        }

        public void Start()
        {
            if (!IsStarted)
            {
                IsStarted = true;
                Window.WindowCloseAgreed += (sender, e) => CloseSession(e.Subject?.Document);
            }

            // The data session manager asks for the sessions of the host's documents as they open.
            _ = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>()?.CurrentDataSession;
        }

        /// <summary>The data session of a host document, created on first request.</summary>
        public TiDataSession GetOrCreateSession(Document document)
        {
            if (document == null || !IsStarted)
            {
                return null;
            }

            if (mSessions.TryGetValue(document, out var session))
            {
                return session;
            }

            var tiDocument = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>()?.GetDocument(document);
            var rootPartUri = tiDocument?.Uri ?? new Uri("document:///" + Guid.NewGuid().ToString("N"));
            var workflowController = TcWorkflowController.CreateForDocument(rootPartUri, mProblemRepository.Object, TcAssemblyHelper.RootAssembly, typeof(TcTechnologyAgentBase).Assembly);
            var dataScope = new TcDataScope(workflowController.PDMManager, rootPartUri);
            var interactionResourceManager = new TcInteractionResourceManager(dataScope);
            var associationManager = new TcAssociationManager();
            var taskFactory = CreateTaskFactory(workflowController, mStandardTasksRepository.Object);
            var generator = CreateUserTaskGenerator(workflowController);
            if (generator != null)
            {
                TcComponentRegistry.Instance.RegisterInstance(generator);
            }

            interactionResourceManager.ToolManager = CreateToolManager(interactionResourceManager.SelectionManager, interactionResourceManager.ViewNavigationManager, dataScope,
                new TcSessionPartInfo(rootPartUri, tiDocument?.RootPartName));
            session = CreateDataSession(Guid.NewGuid(), dataScope, interactionResourceManager, workflowController, taskFactory, associationManager);
            if (session is TcDataSessionBase sessionBase)
            {
                sessionBase.TechnologyContext = Context;
            }

            mSessions[document] = session;
            TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>()?.AddDataSession(session);
            // The document's order and design nodes: the designed part the reactors of the document work from.
            workflowController.PDMManager.SetData(CoreComponents.ReactorFramework.Reactors.TcPDMManager.ChildUri(rootPartUri, "OrderInfo"),
                new ValdanoTechnologyInfra.ProcessDataModel.TcOrderInfo { OrderId = new Uri("order:///" + Guid.NewGuid().ToString("N")) });
            workflowController.PDMManager.SetData(rootPartUri, new TechnologyUtility.TcDesignedPart());
            workflowController.StartReactors();
            OnStarted(session);
            (session as TcDataSessionBase)?.CreatePersistedCustomObject();
            return session;
        }

        protected abstract TiUserTaskGenerator CreateUserTaskGenerator(TcWorkflowController workflowController);

        protected abstract TiDataSession CreateDataSession(Guid sessionId, TiDataScope dataScope, TiInteractionResourceManager interactionResourceManager, TcWorkflowController wfc,
            TiTaskFactory taskFactory, TiAssociationManager associationManager);

        protected abstract void OnStarted(TiDataSession dataSession);

        protected abstract TiToolManager CreateToolManager(TiSelectionManager selectionManager, TiViewNavigationManager navigationManager, TiDataScope dataScope, TiPartInfo partInfo);

        protected abstract TiTaskFactory CreateTaskFactory(TcWorkflowController workflowController, TiTaskTypeRepository taskTypeRepo);

        private void CloseSession(Document document)
        {
            if (document != null && mSessions.TryGetValue(document, out var session))
            {
                mSessions.Remove(document);
                TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>()?.RemoveDataSession(session);

                // The closed document leaves the document manager, and its part tracker ends with it.
                var documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
                var tiDocument = documentManager?.GetDocument(document);
                TcComponentRegistry.Instance.GetRegisteredComponent<SpaceClaimInfra.GeometryFramework.TiCadPartTrackerRepo>()?.Remove(tiDocument);
                documentManager?.RemoveDocument(tiDocument);
            }
        }
    }
}
