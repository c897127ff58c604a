// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.ReactorFramework.WorkFlowController): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.Interface.ReactorFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.WorkflowController;

namespace Valdano.DradaRio.CoreComponents.ReactorFramework.WorkFlowController
{
    // Runs the tasks of one document: pre-executions first, then the reactor registered for the task type; tokens complete afterwards.
    public class TcWorkflowController
    {
        private readonly Queue<TiTask> mQueue = new Queue<TiTask>();
        private bool mProcessing;
        private static int sUpdating;
        private readonly HashSet<TcReactorCore> mStartedReactors = new HashSet<TcReactorCore>();

        public TcWorkflowController(TiPDMManager pdmManager)
        {
            PDMManager = pdmManager;
            if (pdmManager != null)
            {
                pdmManager.NodeChanged += OnNodeChanged;
            }
        }

        public TiPDMManager PDMManager { get; }

        // The platform's start for a document: its process data and the reactors of the given assemblies.
        public static TcWorkflowController CreateForDocument(Uri rootPartUri, params Assembly[] reactorAssemblies) =>
            CreateForDocument(rootPartUri, null, reactorAssemblies);

        // The problems of the document's process data are recorded in the given repository (a new one when null).
        public static TcWorkflowController CreateForDocument(Uri rootPartUri, TcProblemRepository problemRepository, params Assembly[] reactorAssemblies)
        {
            var workflowController = new TcWorkflowController(new TcPDMManager(rootPartUri, problemRepository));
            foreach (var assembly in reactorAssemblies)
            {
                workflowController.CreateReactors(assembly);
            }
            return workflowController;
        }

        // Starts the reactors whose activation node holds data, as the platform does once their data dependencies are there;
        // a reactor starts once, before it hears of the changes of its node.
        public void StartReactors()
        {
            foreach (var reactor in Reactors.Where(r => !mStartedReactors.Contains(r) && PDMManager.GetObject(r.ReactorInfo?.ActivationUri) != null).ToList())
            {
                StartReactor(reactor);
            }
        }

        private void StartReactor(TcReactorCore reactor)
        {
            if (mStartedReactors.Add(reactor))
            {
                reactor.ExecuteReactor();
            }
        }

        public IList<TcReactorCore> Reactors { get; } = new List<TcReactorCore>();

        public IList<TiTask> ExecutedTasks { get; } = new List<TiTask>();

        public TcReactorCore AddReactor(TcReactorCore reactor)
        {
            Reactors.Add(reactor);
            reactor.SetUpReactorData(PDMManager, new[] { reactor.ReactorInfo?.ActivationUri ?? PDMManager.RootUri });
            return reactor;
        }

        // A reactor is created the way the platform configures it: activated by the document's root node, writing to a node of its own.
        public TcReactorCore CreateReactor(Type reactorType)
        {
            var reactorInfo = new TcReactorInfo(reactorType.Name, PDMManager.RootUri, new[] { TcPDMManager.ChildUri(PDMManager.RootUri, reactorType.Name) });
            return AddReactor((TcReactorCore)Activator.CreateInstance(reactorType, reactorInfo, PDMManager));
        }

        // A reactor that cannot be created is left out and its error kept, as the platform leaves out a reactor whose set-up fails.
        public IList<TcReactorCore> CreateReactors(Assembly assembly)
        {
            var reactors = new List<TcReactorCore>();
            foreach (var type in assembly.GetTypes().Where(type => typeof(TcReactorCore).IsAssignableFrom(type) && !type.IsAbstract &&
                                                                    type.GetConstructor(new[] { typeof(TiReactorInfo), typeof(TiPDMManager) }) != null))
            {
                try
                {
                    reactors.Add(CreateReactor(type));
                }
                catch (TargetInvocationException exception)
                {
                    ReactorErrors.Add(exception.InnerException ?? exception);
                }
            }
            return reactors;
        }

        public IList<Exception> ReactorErrors { get; } = new List<Exception>();

        // Whether a workflow controller is running a task or its reactors' update: a change on the host then is the
        // platform's own, not the user's.
        public static bool IsUpdating => sUpdating > 0;

        public TcReactorCore GetReactor(TcTaskTypeIdentification taskType) => Reactors.FirstOrDefault(reactor => reactor.CanExecute(taskType));

        public void QueueTask(TiTask task)
        {
            task.TaskToken.Attach(task);
            task.Status = TeTaskStatus.Queued;
            mQueue.Enqueue(task);
            if (mProcessing)
            {
                return;
            }
            mProcessing = true;
            try
            {
                while (mQueue.Count > 0)
                {
                    Run(mQueue.Dequeue());
                }
            }
            finally
            {
                mProcessing = false;
            }
        }

        public void ExecuteTask(TiTask task)
        {
            task.TaskToken.Attach(task);
            Run(task);
        }

        private void Run(TiTask task)
        {
            task.Status = TeTaskStatus.Running;
            sUpdating++;
            try
            {
                foreach (var preExecution in task.TaskInfo.PreExecutions)
                {
                    preExecution.PreExecute();
                }
                var reactor = GetReactor(task.TaskInfo.TaskTypeIdentification);
                if (reactor == null)
                {
                    task.Status = TeTaskStatus.Failed;
                    return;
                }
                var previousToken = reactor.TaskToken;
                reactor.TaskToken = task.TaskToken;
                try
                {
                    reactor.ExecuteReactor(task);
                    if (task.Status == TeTaskStatus.Running)
                    {
                        task.MarkStatusCompleted();
                    }
                    reactor.IsTaskCompleted(task.TaskToken as TcTaskToken, task);
                }
                catch
                {
                    task.Status = TeTaskStatus.Failed;
                    throw;
                }
                finally
                {
                    reactor.TaskToken = previousToken;
                }
            }
            finally
            {
                sUpdating--;
                ExecutedTasks.Add(task);
                if (task.TaskInfo.NotifyOnExecutionCompletion)
                {
                    task.TaskToken.Complete(task);
                }
                else
                {
                    task.TaskToken.Detach(task);
                }
            }
        }

        private void OnNodeChanged(object sender, TcPDMManagerEventArgs e)
        {
            var eventData = new TcPDMManagerEventData(PDMManager, e.NodeUri);
            sUpdating++;
            try
            {
                foreach (var reactor in Reactors.Where(r => !r.IsExecuting && r.ReactorInfo?.ActivationUri == e.NodeUri).ToList())
                {
                    if (e.NodeEvent == TePDMNodeEvent.Deleted)
                    {
                        reactor.HandleNodeDeleted(eventData);
                    }
                    else
                    {
                        StartReactor(reactor);
                        reactor.HandleNodeUpdate(eventData, new TcUpdateEventInfo(e.NodeUri));
                    }
                }
            }
            finally
            {
                sUpdating--;
            }
        }
    }
}
