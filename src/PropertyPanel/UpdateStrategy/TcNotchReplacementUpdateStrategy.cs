namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    using DradaRio.AppFW.UIFramework;
    using DradaRio.CADInfrastructure;
    using DradaRio.BoostDesign.Utilities;
    using DradaRio.CoreComponents.Interface.TaskFramework;
    using DradaRio.TaskFramework;

    /// <summary>
    /// The notch replacement type update strategy
    /// </summary>
    internal class TcNotchReplacementUpdateStrategy : TcCadPartUpdatePropertyStrategy
    {
        /// <summary>
        /// The notch replacement type update task
        /// </summary>
        private const string NOTCH_REPLACEMENT_TYPE_UPDATE_TASK = "Notch_Replacement_Type_Change_Task";

        /// <summary>
        /// The notch replacement option update task
        /// </summary>
        private const string NOTCH_REPLACEMENT_OPTION_UPDATE_TASK = "Notch_Replacement_Option_Change_Task";

        /// <summary>
        /// Initializes a new instance of the <see cref="TcNotchReplacementUpdateStrategy" /> class.
        /// </summary>
        /// <param name="taskFactory">The task factory.</param>
        public TcNotchReplacementUpdateStrategy(TiTaskFactory taskFactory)
            : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            // NewValue must not be null, or ToString throws before any task is chosen.
            var param = new TcCADParam { PDMPropertyStringValue = value.NewValue.ToString() };
            TcTaskTypeIdentification taskTypeId = null;
            // The strategy is shared by two properties, so the task depends on the property name
            // it receives.
            if (value.PropertyInfo.Name == "NotchReplacementType")
            {
                taskTypeId = new TcTaskTypeIdentification(NOTCH_REPLACEMENT_TYPE_UPDATE_TASK);
            }
            else if (value.PropertyInfo.Name == "NotchReplacementOption")
            {
                taskTypeId = new TcTaskTypeIdentification(NOTCH_REPLACEMENT_OPTION_UPDATE_TASK);
            }

            // For any other property name nothing is queued.
            if (taskTypeId != null)
            {
                TcPropertyPageUtility.CreateAndQueueTask(taskTypeId, param, this.mTaskFactory);
            }

            // The value is set unverified even when no task was queued.
            value.IsVerified = false;

            return null;
        }
    }
}
