// Replacement for the maker's platform (Valdano.DradaRio.TaskFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.WorkFlowController;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.TaskFramework
{
    public enum TeTaskStatus
    {
        Created,
        Queued,
        Running,
        Completed,
        Reopened,
        Failed
    }

    public interface TiTaskInfo
    {
        TcTaskTypeIdentification TaskTypeIdentification { get; }

        string DisplayName { get; }

        string Description { get; }

        bool NotifyOnExecutionCompletion { get; set; }

        IList<TiTaskPreExecution> PreExecutions { get; }
    }

    public class TcTaskInfo : TiTaskInfo
    {
        public TcTaskInfo(TiTaskInfo taskInfo)
            : this(taskInfo.TaskTypeIdentification, taskInfo.DisplayName, taskInfo.Description)
        {
            NotifyOnExecutionCompletion = taskInfo.NotifyOnExecutionCompletion;
            foreach (var preExecution in taskInfo.PreExecutions)
            {
                PreExecutions.Add(preExecution);
            }
        }

        public TcTaskInfo(TcTaskTypeIdentification taskTypeIdentification, string displayName = null, string description = null)
        {
            TaskTypeIdentification = taskTypeIdentification;
            DisplayName = displayName ?? taskTypeIdentification?.TaskTypeID;
            Description = description ?? DisplayName;
        }

        public TcTaskTypeIdentification TaskTypeIdentification { get; }

        public string DisplayName { get; }

        public string Description { get; }

        public bool NotifyOnExecutionCompletion { get; set; } = true;

        public IList<TiTaskPreExecution> PreExecutions { get; } = new List<TiTaskPreExecution>();
    }

    public interface TiTaskTypeRepository
    {
        TiTaskInfo GetTaskInfo(TcTaskTypeIdentification taskTypeIdentification);

        void Register(TiTaskInfo taskInfo);

        IEnumerable<TiTaskInfo> TaskInfos { get; }
    }

    // Holds the known task types; a type asked for before it was registered is registered with its identifier as name.
    public class TcTaskTypeRepository : TiTaskTypeRepository
    {
        private readonly Dictionary<TcTaskTypeIdentification, TiTaskInfo> mInfos = new Dictionary<TcTaskTypeIdentification, TiTaskInfo>();

        public IEnumerable<TiTaskInfo> TaskInfos => mInfos.Values;

        public void Register(TiTaskInfo taskInfo) => mInfos[taskInfo.TaskTypeIdentification] = taskInfo;

        public TiTaskInfo GetTaskInfo(TcTaskTypeIdentification taskTypeIdentification)
        {
            if (!mInfos.TryGetValue(taskTypeIdentification, out var info))
            {
                info = new TcTaskInfo(taskTypeIdentification);
                Register(info);
            }
            return info;
        }
    }

    public abstract class TcTaskParam : TiSerializable
    {
        private const string ASSOCIATED_OBJECTS = "AssociatedObjects";

        protected TcTaskParam()
            : this(Enumerable.Empty<TcPDMObject>())
        {
        }

        protected TcTaskParam(IEnumerable<TcPDMObject> associatedObjects)
        {
            AssociatedObjects = associatedObjects?.ToList() ?? new List<TcPDMObject>();
        }

        protected TcTaskParam(TiSerializationContainer container)
            : this(container.GetCollection<TcPDMObject>(ASSOCIATED_OBJECTS))
        {
        }

        public IList<TcPDMObject> AssociatedObjects { get; }

        public virtual Guid TypeGuid => GetType().GUID;

        public Guid InstanceGuid { get; set; } = Guid.NewGuid();

        public virtual void TtngSerialize(TiSerializationContainer container)
        {
            container.AddValue(ASSOCIATED_OBJECTS, AssociatedObjects);
        }

        public override bool Equals(object obj) =>
            obj is TcTaskParam other && other.GetType() == GetType() && other.AssociatedObjects.SequenceEqual(AssociatedObjects);

        public override int GetHashCode() => GetType().GetHashCode();
    }

    public interface TiTask
    {
        TiTaskInfo TaskInfo { get; }

        TcTaskParam AdditionalParam { get; }

        TiTaskToken TaskToken { get; }

        TiTaskToken TaskStatusToken { get; }

        bool IsCheckpointable { get; }

        TeTaskStatus Status { get; set; }

        string DisplayName { get; }

        string Description { get; }

        void MarkStatusCompleted();

        void MarkStatusAsReopened();
    }

    public class TcTask : TiTask
    {
        public TcTask(TiTaskInfo taskInfo, TcTaskParam taskParams, bool isCheckpointable = true)
            : this(taskInfo, taskParams, new TcTaskToken(false), isCheckpointable)
        {
        }

        public TcTask(TiTaskInfo taskInfo, TcTaskParam taskParams, TiTaskToken taskToken, bool isCheckpointable = true)
        {
            TaskInfo = taskInfo;
            AdditionalParam = taskParams;
            TaskToken = taskToken ?? new TcTaskToken(false);
            IsCheckpointable = isCheckpointable;
        }

        public TiTaskInfo TaskInfo { get; }

        public TcTaskParam AdditionalParam { get; }

        public TiTaskToken TaskToken { get; }

        public TiTaskToken TaskStatusToken => TaskToken;

        public bool IsCheckpointable { get; }

        public TeTaskStatus Status { get; set; }

        public virtual string DisplayName => TaskInfo.DisplayName;

        public virtual string Description => TaskInfo.Description;

        public void MarkStatusCompleted() => Status = TeTaskStatus.Completed;

        public void MarkStatusAsReopened() => Status = TeTaskStatus.Reopened;

        public override string ToString() => TaskInfo.TaskTypeIdentification?.TaskTypeID;
    }

    public interface TiTaskFactory
    {
        TiTask CreateAndQueueTask(TcTaskTypeIdentification taskTypeIdentification, TcTaskParam taskParam, bool isCheckpointable = true);

        TiTask CreateAndQueueTask(TcTaskTypeIdentification taskTypeIdentification, TcTaskParam taskParam, TiTaskToken taskToken, bool isCheckpointable = true);

        TiTask CreateAndExecuteTask(TcTaskTypeIdentification taskTypeIdentification, TcTaskParam taskParam, bool isCheckpointable = true);
    }

    // Creates tasks with their type information and parameters and hands them to the workflow controller.
    public class TcTaskFactory : TiTaskFactory
    {
        public TcTaskFactory(TcWorkflowController workflowController, TiTaskTypeRepository taskTypeRepository)
        {
            WorkflowController = workflowController;
            TaskTypeRepository = taskTypeRepository ?? new TcTaskTypeRepository();
        }

        public TcWorkflowController WorkflowController { get; }

        public TiTaskTypeRepository TaskTypeRepository { get; }

        public virtual TiTask CreateTask(TiTaskInfo taskInfo, TcTaskParam additionalParam) => new TcTask(taskInfo, additionalParam);

        protected virtual TiTask CreateTask(TiTaskInfo taskInfo, TcTaskParam taskParams, TiTaskToken taskToken, bool isCheckpointable = true) =>
            new TcTask(taskInfo, taskParams, taskToken, isCheckpointable);

        // Each task gets its own copy of its type's information, so an executor may change it for that task only.
        public TiTask CreateTask(TcTaskTypeIdentification taskTypeIdentification, TcTaskParam taskParam, TiTaskToken taskToken = null, bool isCheckpointable = true)
        {
            var taskInfo = new TcTaskInfo(TaskTypeRepository.GetTaskInfo(taskTypeIdentification));
            return taskToken == null && isCheckpointable
                ? CreateTask(taskInfo, taskParam)
                : CreateTask(taskInfo, taskParam, taskToken ?? new TcTaskToken(false), isCheckpointable);
        }

        public TiTask CreateAndQueueTask(TcTaskTypeIdentification taskTypeIdentification, TcTaskParam taskParam, bool isCheckpointable = true) =>
            CreateAndQueueTask(taskTypeIdentification, taskParam, null, isCheckpointable);

        public TiTask CreateAndQueueTask(TcTaskTypeIdentification taskTypeIdentification, TcTaskParam taskParam, TiTaskToken taskToken, bool isCheckpointable = true)
        {
            var task = CreateTask(taskTypeIdentification, taskParam, taskToken, isCheckpointable);
            WorkflowController.QueueTask(task);
            return task;
        }

        public TiTask CreateAndExecuteTask(TcTaskTypeIdentification taskTypeIdentification, TcTaskParam taskParam, bool isCheckpointable = true)
        {
            var task = CreateTask(taskTypeIdentification, taskParam, null, isCheckpointable);
            WorkflowController.ExecuteTask(task);
            return task;
        }
    }

    public interface TiCadTask
    {
        void Execute(TiTask task);
    }

    public interface TiSolutionValidator
    {
        IEnumerable<TiTask> ValidateSolutions(TiProblem problem, IEnumerable<TiTask> allSolutions);
    }

    public class TcStringTaskParam : TcTaskParam
    {
        public TcStringTaskParam(string taskParameter = null)
        {
            TaskParameter = taskParameter;
        }

        public string TaskParameter { get; }

        public override bool Equals(object obj) => obj is TcStringTaskParam other && other.TaskParameter == TaskParameter;

        public override int GetHashCode() => TaskParameter?.GetHashCode() ?? 0;
    }

    public class TcMaterialThickenssParam : TcTaskParam
    {
        public TcMaterialThickenssParam(IEnumerable<TcPDMObject> associatedObjects, string material, double thickness)
            : base(associatedObjects)
        {
            Material = material;
            Thickness = thickness;
        }

        public string Material { get; }

        public double Thickness { get; }
    }

    public class TcBooleanTaskParam : TcTaskParam
    {
        public TcBooleanTaskParam(bool taskParameter)
        {
            TaskParameter = taskParameter;
        }

        public bool TaskParameter { get; }

        public override bool Equals(object obj) => obj is TcBooleanTaskParam other && other.TaskParameter == TaskParameter;

        public override int GetHashCode() => TaskParameter.GetHashCode();
    }

    // Records the problems raised in a document's process data and lists them.
    public class TcProblemRepository
    {
        private readonly List<TiProblem> mProblems = new List<TiProblem>();

        public IEnumerable<TiProblem> Problems => mProblems;

        public ISet<TcTaskTypeIdentification> KnownProblemIds { get; } = new HashSet<TcTaskTypeIdentification>();

        public event EventHandler<TcProblemEventArgs> ProblemRecorded;

        public event EventHandler<TcProblemEventArgs> ProblemRemoved;

        public void Record(TiProblem problem)
        {
            KnownProblemIds.Add(problem.ProblemId);
            mProblems.Add(problem);
            ProblemRecorded?.Invoke(this, new TcProblemEventArgs(problem));
        }

        public void Remove(TiProblem problem)
        {
            if (mProblems.Remove(problem))
            {
                ProblemRemoved?.Invoke(this, new TcProblemEventArgs(problem));
            }
        }

        public IEnumerable<TiProblem> GetProblems(TcTaskTypeIdentification problemId) => mProblems.Where(problem => problem.ProblemId == problemId);
    }

    public class TcProblemEventArgs : EventArgs
    {
        public TcProblemEventArgs(TiProblem problem)
        {
            Problem = problem;
        }

        public TiProblem Problem { get; }
    }

    public class TcUserTask : TiUserTask
    {
        public TcUserTask(TiTaskInfo taskInfo, TcTaskParam taskParam, TiProblem problem)
        {
            TaskInfo = taskInfo;
            TaskParam = taskParam;
            Problem = problem;
        }

        public TiTaskInfo TaskInfo { get; }

        public TcTaskParam TaskParam { get; }

        public TcTaskParam AdditionalParam => TaskParam;

        public TiProblem Problem { get; }
    }

    // The user task information providers of the task types that ask the user for input.
    public class TcUserTaskInfoProviderRepository
    {
        private readonly Dictionary<TcTaskTypeIdentification, TiUserTaskInfoProvider> mProviders = new Dictionary<TcTaskTypeIdentification, TiUserTaskInfoProvider>();

        public void Register(TiUserTaskInfoProvider provider) => mProviders[provider.TaskTypeId] = provider;

        public TiUserTaskInfoProvider GetProvider(TcTaskTypeIdentification taskTypeId) =>
            taskTypeId != null && mProviders.TryGetValue(taskTypeId, out var provider) ? provider : null;
    }

    // Gives a new object provider of the type the configuration file names for a problem type.
    public class TcObjectInfoProviderFactory : TiObjectInfoProviderFactory
    {
        private readonly Dictionary<TcTaskTypeIdentification, Func<TiObjectProvider>> mProviders = new Dictionary<TcTaskTypeIdentification, Func<TiObjectProvider>>();

        public TcObjectInfoProviderFactory(string configurationName)
        {
            ConfigurationName = configurationName;
            foreach (var problem in TcTechnologyAgentConfiguration.Problems(configurationName))
            {
                foreach (var provider in TcTechnologyAgentConfiguration.Types(problem, "ObjectProvider"))
                {
                    Register(new TcTaskTypeIdentification((string)problem.Attribute("Id")), () => (TiObjectProvider)Activator.CreateInstance(provider));
                }
            }
        }

        public string ConfigurationName { get; }

        public void Register(TcTaskTypeIdentification problemId, Func<TiObjectProvider> createProvider) => mProviders[problemId] = createProvider;

        public TiObjectProvider GetObjectProvider(TcTaskTypeIdentification problemId) =>
            problemId != null && mProviders.TryGetValue(problemId, out var createProvider) ? createProvider() : null;
    }

    // A technology agent's configuration file beside the add-in: <TechnologyAgent><Problem Id=".." ObjectProvider="type"
    // PreExecution="type type .."/></TechnologyAgent>, types by full name in the add-in's assembly.
    internal static class TcTechnologyAgentConfiguration
    {
        public static IEnumerable<XElement> Problems(string fileName) => Elements(fileName, "Problem");

        public static IEnumerable<XElement> Elements(string fileName, string name)
        {
            var path = Path.Combine(Path.GetDirectoryName(SystemFW.Helper.TcAssemblyHelper.RootAssembly.Location) ?? ".", fileName ?? string.Empty);
            return fileName != null && File.Exists(path) ? XDocument.Load(path).Root.Elements(name) : Enumerable.Empty<XElement>();
        }

        public static IEnumerable<Type> Types(XElement problem, string attribute) =>
            ((string)problem.Attribute(attribute) ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => SystemFW.Helper.TcAssemblyHelper.RootAssembly.GetType(name, true));
    }

    // Turns the problems recorded in the process data into user tasks; a problem already shown keeps its user task.
    public abstract class TcUserTaskGenerator : TiUserTaskGenerator
    {
        private readonly List<TiUserTask> mProblems = new List<TiUserTask>();

        protected TcUserTaskGenerator(TcProblemRepository problemRepository, TcTaskTypeRepository taskTypeRepository, TcUserTaskInfoProviderRepository userTaskInfoProviderRepository, TcWorkflowController workflowController)
        {
            ProblemRepository = problemRepository;
            TaskTypeRepository = taskTypeRepository;
            UserTaskInfoProviderRepository = userTaskInfoProviderRepository;
            WorkflowController = workflowController;
            if (problemRepository != null)
            {
                problemRepository.ProblemRecorded += (sender, e) => Generate(e.Problem);
                problemRepository.ProblemRemoved += (sender, e) => mProblems.RemoveAll(userTask => userTask is TcUserTask t && Equals(t.Problem, e.Problem));
            }
        }

        public event EventHandler<TcUserTaskCreatedEventArgs> UserTaskCreated;

        public TcProblemRepository ProblemRepository { get; }

        public TcTaskTypeRepository TaskTypeRepository { get; }

        public TcUserTaskInfoProviderRepository UserTaskInfoProviderRepository { get; }

        public TcWorkflowController WorkflowController { get; }

        public IEnumerable<TiUserTask> Problems => mProblems;

        protected abstract TiObjectInfoProviderFactory ObjectInfoProviderFactory { get; }

        public TiUserTask Generate(TiProblem problem)
        {
            var userTask = GetMatchingTask(problem.ProblemId, problem.AdditionalParams);
            if (userTask != null)
            {
                return userTask;
            }
            var taskInfo = TaskTypeRepository?.GetTaskInfo(problem.ProblemId) ?? new TcTaskInfo(problem.ProblemId);
            userTask = new TcUserTask(taskInfo, problem.AdditionalParams, problem);
            mProblems.Add(userTask);
            foreach (var preExecution in taskInfo.PreExecutions)
            {
                PostProcess(preExecution);
            }
            UserTaskCreated?.Invoke(this, new TcUserTaskCreatedEventArgs(userTask));
            return userTask;
        }

        // What the information panel does when the user picks a problem: each pre-execution of the problem's type shows it,
        // given a new object provider that holds the problem's parameters and the objects they are about.
        public void Show(TiUserTask userTask)
        {
            foreach (var preExecution in userTask.TaskInfo.PreExecutions)
            {
                if (preExecution is AppFW.UserTaskFramework.TcProblemPreExecution problemPreExecution)
                {
                    var provider = ObjectInfoProviderFactory?.GetObjectProvider(userTask.TaskInfo.TaskTypeIdentification);
                    if (provider != null)
                    {
                        provider.CustomParam = userTask.TaskParam;
                        provider.CollectAssociatedObjects(userTask.TaskParam?.AssociatedObjects ?? new List<TcPDMObject>());
                    }
                    problemPreExecution.ObjectProvider = provider;
                    problemPreExecution.ParentTask = userTask;
                }
                preExecution.PreExecute();
            }
        }

        protected virtual TiUserTask GetMatchingTask(TcTaskTypeIdentification problemId, TcTaskParam additionalParams) =>
            mProblems.FirstOrDefault(userTask => userTask.TaskInfo.TaskTypeIdentification == problemId && Equals(userTask.TaskParam, additionalParams));

        protected virtual void PostProcess(TiTaskPreExecution taskPreExecution)
        {
        }
    }
}
