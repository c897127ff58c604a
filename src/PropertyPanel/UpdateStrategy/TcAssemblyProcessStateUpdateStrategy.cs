namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    using DradaRio.AppFW.UIFramework;
    using DradaRio.CADInfrastructure;
    using DradaRio.BoostDesign.Utilities;
    using DradaRio.CoreComponents.Interface.TaskFramework;
    using DradaRio.TaskFramework;

    /// <summary>
    /// The Tc assembly process state update strategy
    /// </summary>
    internal class TcAssemblyProcessStateUpdateStrategy : TcCadPartUpdatePropertyStrategy
    {
        /// <summary>
        /// The assembly process status update task
        /// </summary>
        private const string ASSEMBLY_PROCESS_STATUS_UPDATE_TASK = "Assembly_Process_Status_Data_Task";

        /// <summary>
        /// Initializes a new instance of the <see cref="TcAssemblyProcessStateUpdateStrategy" /> class.
        /// </summary>
        /// <param name="taskFactory">The task factory.</param>
        public TcAssemblyProcessStateUpdateStrategy(TiTaskFactory taskFactory)
            : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            // Assembly_Process_Status_Data_Task
            var param = new TcCADParam { PDMPropertyStringValue = value.NewValue.ToString() };
            // The task is queued, not run, so the model is not updated when this method returns.
            TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(ASSEMBLY_PROCESS_STATUS_UPDATE_TASK), param, this.mTaskFactory);
            // Marks the edited value as not yet confirmed, since the queued task may still fail or
            // change it.
            value.IsVerified = false;

            // A null feedback means nothing is reported back to the panel at this point.
            return null;
        }
    }
}
