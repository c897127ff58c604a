namespace Valdano.DradaRio.BoostDesign
{
    using System;
    using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
    using Valdano.DradaRio.AppFW.BaseFramework;
    using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
    using Valdano.DradaRio.AppFW.BaseFramework.Command;
    using Valdano.DradaRio.AppFW.BaseFramework.Selection;
    using Valdano.DradaRio.AppFW.BaseFramework.ViewNavigation;
    using Valdano.DradaRio.AppFW.DocumentManagement;
    using Valdano.DradaRio.AppFW.MVVM.ViewModel;
    using Valdano.DradaRio.AppFW.UserTaskFramework;
    using Valdano.DradaRio.CoreComponents.Interface.DataScope;
    using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
    using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
    using Valdano.DradaRio.CoreComponents.ReactorFramework.WorkFlowController;
    using Valdano.DradaRio.SystemFW;
    using Valdano.DradaRio.SystemFW.Helper;
    using Valdano.DradaRio.TaskFramework;

    /// <summary>
    /// CAD Technology Agent
    /// </summary>
    public class TcCADTechnologyAgent : TcTechnologyAgentBase, IDisposable
    {
        /// <summary>
        /// The cad infoprovider
        /// </summary>
        private readonly string mCadObjectInfoProvider;

        /////////////////////////////////////////////////////////////////////////////
        // Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TcCADTechnologyAgent"/> class.
        /// </summary>
        /// <param name="reactorConfigurationFileName">
        /// Reactor configuration file name
        /// </param>
        /// <param name="problemsFileName">
        /// Problem Definition file name
        /// </param>
        /// <param name="standardTasksFileName">
        /// Standard tasks file name
        /// </param>
        /// <param name="cadObjectInfoProvider">
        /// The cad Object Info Provider
        /// </param>
        /// <param name="userTaskInfoProvidersFileName">
        /// The User Task Info Providers File Name.
        /// </param>
        public TcCADTechnologyAgent(
            string reactorConfigurationFileName,
            string problemsFileName,
            string standardTasksFileName,
            string cadObjectInfoProvider,
            string userTaskInfoProvidersFileName)
            : base(reactorConfigurationFileName, problemsFileName, standardTasksFileName, userTaskInfoProvidersFileName)
        {
            // Kept as a string and handed to the object info provider factory each time a user
            // task generator is created.
            this.mCadObjectInfoProvider = cadObjectInfoProvider;
        }

        /////////////////////////////////////////////////////////////////////////////
        // Properties

        /// <summary>
        /// Gets technology context
        /// </summary>
        protected override TeTechnologyContext Context
        {
            get
            {
                // This agent serves the CAD context; data sessions it starts are found under this
                // context, for example by ActivatePartTracker.
                return TeTechnologyContext.CAD;
            }
        }

        /// <summary>
        /// Initialize resources used by this StartupComponent
        /// </summary>
        public override void InitializeStartupComponent()
        {
        }

        /// <summary>
        /// Cleanup initialized resources
        /// </summary>
        public override void CleanupStartupComponent()
        {
        }

        /// <summary>
        /// Creates a user task generator
        /// </summary>
        /// <param name="workflowController">
        /// Workflow controller
        /// </param>
        /// <returns>User task generator</returns>
        protected override TiUserTaskGenerator CreateUserTaskGenerator(TcWorkflowController workflowController)
        {
            // A new object info provider factory is built per generator, sharing the repositories
            // loaded by the base agent.
            return new TcCADUserTaskGenerator(
                this.mProblemRepository.Object,
                this.mStandardTasksRepository.Object,
                this.mUserTaskInfoProviderRepository.Object,
                workflowController,
                new TcObjectInfoProviderFactory(this.mCadObjectInfoProvider));
        }

        /// <summary>
        /// Dispose the tasks resources.
        /// </summary>
        public void Dispose()
        {
            // No resources are released here; only finalization is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Create a data session
        /// </summary>
        /// <param name="sessionId">
        /// A unique session id
        /// </param>
        /// <param name="dataScope">
        /// Data scope
        /// </param>
        /// <param name="interactionResourceManager">
        /// The interaction resource manager instance
        /// </param>
        /// <param name="wfc">The workflow controller instance</param>
        /// <param name="taskFactory">
        /// The instance of Task factory
        /// </param>
        /// <param name="associationManager">
        /// The instance of association manager.
        /// </param>
        /// <returns>TcDesignDataSession type of data session</returns>
        protected override TiDataSession CreateDataSession(Guid sessionId, TiDataScope dataScope, TiInteractionResourceManager interactionResourceManager, TcWorkflowController wfc, TiTaskFactory taskFactory, TiAssociationManager associationManager)
        {
            // Design data sessions are what the tracker repository accepts in Add, with the data
            // scope and task factory passed on to the tracker.
            return new TcDesignDataSession(sessionId, dataScope, interactionResourceManager, wfc, taskFactory, associationManager);
        }

        /// <summary>
        /// Things to do once the data session has started
        /// </summary>
        /// <param name="dataSession">Started data session</param>
        protected override void OnStarted(TiDataSession dataSession)
        {
            var contextManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiContextManager>();
            // Starting any CAD data session switches the application into the CAD context.
            contextManager.ActivateContext(Interface.AppFW.AppFWInterface.TeTechnologyContext.CAD);
        }

        /// <summary>
        /// Creates a tool manager
        /// </summary>
        /// <param name="selectionManager">
        /// Selection manager to use in tool manager
        /// </param>
        /// <param name="navigationManager">
        /// Naivigation manager to use in tool manager
        /// </param>
        /// <param name="dataScope">
        /// Data scope of the loaded project 
        /// </param>
        /// <param name="partInfo">
        /// The part and project information
        /// </param>
        /// <returns>Tool manager</returns>
        protected override TiToolManager CreateToolManager(
            TiSelectionManager selectionManager,
            TiViewNavigationManager navigationManager,
            TiDataScope dataScope,
            TiPartInfo partInfo)
        {
            var itsCommandManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>();

            // The CAD tool manager is given only the bend tool assignment table command.
            return new TcCadToolManager(
                new[]
                {
                    itsCommandManager.GetCommandByName(
                        TcNameConstants.BendToolAssignmentTableCommand),
                },
                selectionManager,
                navigationManager,
                dataScope,
                partInfo);
        }

        /// <summary>
        /// Creates the CAD task factory.
        /// </summary>
        /// <param name="workflowController">The instance of workflowcontroller.</param>
        /// <param name="taskTypeRepo">The instance of Tasktype </param>
        /// <returns>CadTaskFactory</returns>
        protected override TiTaskFactory CreateTaskFactory(TcWorkflowController workflowController, TiTaskTypeRepository taskTypeRepo)
        {
            // This factory creates the tasks queued by the part tracker, including the part
            // geometry changed task.
            return new Tasks.TcCadTaskFactory(workflowController, taskTypeRepo);
        }
    }
}
