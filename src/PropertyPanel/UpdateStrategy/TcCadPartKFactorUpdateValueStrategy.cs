namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    using DradaRio.AppFW.UIFramework;
    using DradaRio.BoostDesign.Utilities;
    using DradaRio.CoreComponents.Interface.TaskFramework;
    using DradaRio.TaskFramework;
    using DradaRio.TechnologyUtility;

    /// <summary>
    /// ${Cad Part KFactor Update Strategy.}
    /// </summary>
    internal sealed class TcCadPartKFactorUpdateValueStrategy : TcCadPartUpdatePropertyStrategy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcCadPartKFactorUpdateValueStrategy"/> class.
        /// </summary>
        /// <param name="taskFactory">The task factory.</param>
        public TcCadPartKFactorUpdateValueStrategy(TiTaskFactory taskFactory) : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// In case of kfactor property changed record that and make user action state to unvaldated state
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            // Direct unboxing, so the value must already be a boxed double; an int, a string or
            // null throws here.
            var kFactor = (double)value.NewValue;

            // The task type is looked up by this exact string, so it must match the registered
            // task name.
            var cadPartProp = new TcTaskTypeIdentification("KFactor_Change_For_Part");
            
            var param = new TcSetCadPartKFactorTaskParam(kFactor);
            // Only queued here; the new factor takes effect when the background task runs.
            TcPropertyPageUtility.CreateAndQueueTask(cadPartProp, param, this.mTaskFactory);
            // Leaves the value unverified until the queued task has applied it.
            value.IsVerified = false;
            return null;
        }
    }
}
