namespace Valdano.DradaRio.BoostDesign
{
    using System.Linq;
    using Valdano.DradaRio.AppFW.ViewManagement;
    using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
    using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
    using Valdano.DradaRio.CoreComponents.ReactorFramework.WorkFlowController;
    using Valdano.DradaRio.TaskFramework;
    using Valdano.DradaRio.AppFW.UserTaskFramework;

    /// <summary>
    /// CAD User Task Generator
    /// </summary>
    public class TcCADUserTaskGenerator : TcUserTaskGenerator
    {
        /// <summary>
        /// The instance of ObjectInfoFactory.
        /// </summary>
        private TiObjectInfoProviderFactory mObjectInfoProviderFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="TcCADUserTaskGenerator"/> class.
        /// </summary>
        /// <param name="problemRepository">
        /// Problem repository
        /// </param>
        /// <param name="taskTypeRepository">
        /// Task type repository
        /// </param>
        /// <param name="userTaskInfoProviderRepository">
        /// User Task Info Provider Repository
        /// </param>
        /// <param name="workflowController">
        /// Workflow controller
        /// </param>
        /// <param name="objectInfoProviderFactory">
        /// The instance of ObjectInfoProviderFactory.
        /// </param>
        public TcCADUserTaskGenerator(TcProblemRepository problemRepository,
                                        TcTaskTypeRepository taskTypeRepository,
                                        TcUserTaskInfoProviderRepository userTaskInfoProviderRepository,
                                        TcWorkflowController workflowController,
                                        TiObjectInfoProviderFactory objectInfoProviderFactory)
            : base(problemRepository, taskTypeRepository, userTaskInfoProviderRepository, workflowController)
        {
            // May be null; PostProcess then does nothing.
            this.mObjectInfoProviderFactory = objectInfoProviderFactory;
        }

        /// <summary>
        /// Gets to the instance of ObjectInfoProviderFactory
        /// </summary>
        protected override TiObjectInfoProviderFactory ObjectInfoProviderFactory
        {
            get
            {
                return this.mObjectInfoProviderFactory;
            }
        }

        /// <summary>
        /// Gets matching task
        /// </summary>
        /// <param name="problemId">Problem id</param>
        /// <param name="additionalParams">Additional params</param>
        /// <returns>The user task</returns>
        protected override TiUserTask GetMatchingTask(TcTaskTypeIdentification problemId, TcTaskParam additionalParams)
        {
            // A task matches only if both its parameters and its task type agree; with none
            // matching the result is null.
            return this.Problems
                        .Where(userTask => userTask.TaskParam.Equals(additionalParams) &&
                            userTask.TaskInfo.TaskTypeIdentification == problemId)
                        .FirstOrDefault();
        }

        /// <summary>
        /// Creates a problem view state based on current project state.
        /// </summary>
        /// <param name="taskPreExecution">The task to create a view for</param>
        protected override void PostProcess(TiTaskPreExecution taskPreExecution)
        {
            // The view state is built with the task as its data context but is not kept or shown
            // after this method.
            if (this.ObjectInfoProviderFactory != null)
            {
                var viewState = new TcProblemViewState();
                viewState.DataContext = taskPreExecution;
            }
        }
    }
}
