using System;
using System.Collections.Generic;
using Valdano.DradaRio.BoostDesign.DfMRules;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.Interface.ReactorFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.ReactorFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.WorkflowController;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Reactor that runs manufacturability checks. Its tasks and the problems they report come from
    /// the task repository at construction.
    /// </summary>
    public class TcDFMReactor : TcReactorCore
    {
        #region Constructors

        public TcDFMReactor(TiReactorInfo reactorInfo, TiPDMManager pdmManager)
            : base(reactorInfo, pdmManager)
        {
            // Each task's problem identifiers are added to this reactor, so the reactor can report
            // problems raised by any of its tasks.
            foreach (TcDfMTaskModel dfMTask in TcDfMReactorTaskRepo.DfMTasks(new TsDfMReactorData(this, PDMAccessor, reactorInfo)))
            {
                RegisterTask(dfMTask.SolutionId, dfMTask.Execute);
                foreach (TcTaskTypeIdentification cadProblem in dfMTask.ProblemIds)
                {
                    ProblemIds.Add(cadProblem);
                }
            }
        }

        #endregion

        #region Properties

        private TeReactorState mReactorState;

        public TeReactorState ReactorState
        {
            get
            {
                return mReactorState;
            }

            private set
            {
                mReactorState = value;
                NotifyPropertyChanged(nameof(ReactorState));
            }
        }

        #endregion

        #region Overrides of TcReactorCore

        /// <summary>
        /// Checks whether the TiTask was completed by the reactor.
        /// </summary>
        /// <param name="taskToken">the token for which the corresponding task has to be identified</param>
        /// <param name="task">the task to check for completion; in most cases the task can be ignored</param>
        /// <returns>a value indicating, whether the task has been completed</returns>
        public override bool IsTaskCompleted(TcTaskToken taskToken, TiTask task)
        {
            StopExecution(true);
            return true;
        }

        /// <summary>
        /// Starts the configured reactor.
        /// </summary>
        public override void ExecuteReactor()
        {
            ExecuteDfMThroughCAD();
        }

        /// <summary>
        /// Starts the configured reactor for the given task.
        /// This method blocks until the task has finished.
        /// </summary>
        /// <param name="task">task that wants to access the model data.</param>
        public override void ExecuteReactor(TiTask task)
        {
            TcBusyIndicatorHandler.Instance.RegisterTask();
            try
            {
                // Unlike the CAD reactor, exceptions are not caught here. They reach the caller
                // after the busy indicator has been deregistered.
                ExecuteTask(task);
            }

            finally
            {
                TcBusyIndicatorHandler.Instance.DeregisterTask();
            }
        }

        /// <summary>
        /// Stops execution for a task at the next possible point.
        /// </summary>
        /// <param name="processingComplete">should be <c>true</c>, if the reason for the StopExecution method
        /// to be called is that the processing was completed normally (e.g. a simulation).  It should be
        /// <c>false</c> if the execution is aborted from the UI (e.g. stopping an update). In this case a task
        /// currently waiting for completion will get an exception, if
        /// <see cref="TiTask.WaitForCompletion()">TiTask.WaitForCompletion()</see> is used.</param>
        /// <returns>a value indicating if StopExecution was successful.</returns>
        public override bool StopExecution(bool processingComplete)
        {
            // ReactorState is set only here. Nothing in this class ever sets it to Running.
            ReactorState = TeReactorState.Idle;
            return true;
        }

        /// <summary>
        /// This will be called from the PDM manager, when a node has been updated.
        /// The uri of the updated node is passed in as the parameter, so the handler can
        /// use the ReactorDataAccessor to get a data object or create a task for the updated
        /// PDM node.
        /// <para>
        /// (Single Threading) This is executed from within a lock, so expect nearly no delay.<para />
        /// </para>
        /// </summary>
        /// <remarks>It is recommended to use the StartReactorUpdate to start a reactor instead of creating a task explicitly.</remarks>
        /// <param name="pdmManagerEventData">simple event args</param>
        /// <param name="uriInfo">The uri of the changed node.</param>
        public override void HandleNodeUpdate(TiPDMManagerEventData pdmManagerEventData, TcUpdateEventInfo uriInfo)
        {
            ExecuteDfMThroughCAD();
        }

        /// <summary>
        /// This will be called from the PDM manager, when a node has been deleted.
        /// The uri of the updated node is passed in as the parameter.
        /// <para>
        /// (Single Threading) This is executed from within a lock, so expect nearly no delay.<para />
        /// </para>
        /// </summary>
        public override void HandleNodeDeleted(TiPDMManagerEventData pdmManagerEventData)
        {
        }

        /// <summary>
        /// This method will be called from the TcTaskInfo class instance for aborting the processing increments.
        /// </summary>
        /// <param name="task">task that wants to access the model data.</param>
        public override bool AbortReactor(TiTask task)
        {
            return true;
        }

        /// <summary>
        /// This will be called after creation of the reactor, when the infrastructure is ready.<para />
        /// The reactor will only be instantiated, when the reactor data dependencies are fulfilled. When an object has been changed,
        /// it will be checked which current reactors are dependent on the changed object (see IsReactorDependingOnUri).<para />
        /// If the reactor is dependent, a new reactor should be spawned via PDMManager.UpdateReactorDependentOnChanges.<para />
        /// (Single Threading if within lock) This is executed from within a lock in the ReactorManager, so expect nearly no delay.
        /// </summary>
        /// <param name="pdmManager">The PDM manager. This should be used to register for uri changes</param>
        /// <param name="activationUriColl">The activation uri of the changed object.</param>
        /// <example>pdmManager.RegisterPDMPropertyStateChanged(ReactorInfo.ActivationUri.AbsolutePath, this);</example>
        /// <returns><c>true</c> if setup succeeded, <c>false</c> otherwise</returns>
        public override bool SetUpReactorData(TiPDMManager pdmManager, IEnumerable<Uri> activationUriColl)
        {
            // The base result is ignored, so this always reports success.
            base.SetUpReactorData(pdmManager, activationUriColl);
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs manufacturability checks only on a part that exists and is valid. Otherwise it does
        /// nothing.
        /// </summary>
        private void ExecuteDfMThroughCAD()
        {
            TcCADPart part = DataScope.GetPDMObject<TcCADPart>();
            if (part == null || !part.IsValid)
            {
                return;
            }

            // The task gets this reactor's token, so its completion is matched to this reactor. It
            // runs synchronously with a null argument.
            TcExecuteDfMThroughValidateGeometryTask task = new TcExecuteDfMThroughValidateGeometryTask(new TsDfMReactorData(this, PDMAccessor, ReactorInfo)) { TaskToken = TaskToken };
            task.Execute(null);
        }

        #endregion
    }
}
