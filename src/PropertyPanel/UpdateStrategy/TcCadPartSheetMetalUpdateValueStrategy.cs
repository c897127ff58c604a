namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    using DradaRio.AppFW.UIFramework;
    using DradaRio.AppFW.UIFramework.PropertyPanel;
    using DradaRio.BoostDesign.Utilities;
    using DradaRio.CADInfrastructure;
    using DradaRio.CoreComponents.Interface.TaskFramework;
    using DradaRio.TaskFramework;

    /// <summary>
    /// ${Cad Part Sheet Metal Update Value Strategy}
    /// </summary>
    internal sealed class TcCadPartSheetMetalUpdateValueStrategy : TcCadPartUpdatePropertyStrategy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcCadPartSheetMetalUpdateValueStrategy"/> class.
        /// </summary>
        /// <param name="taskFactory">The task factory.</param>
        public TcCadPartSheetMetalUpdateValueStrategy(TiTaskFactory taskFactory) : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            // Handle user value and convert to bool
            bool? propValue = value.NewValue as bool?;
            // Non-bool input, such as display text from a converter, is handled as a fallback
            // below.
            if (!propValue.HasValue)
            {
                // Only a match with the first converter value counts as true; any other value,
                // including null, becomes false.
                propValue = TcBooleanConverter.Values[0].Equals(value.NewValue);
            }

            // The flag travels as an integer: true is sent as -1 and false as 0.
            var param = new TcCADParam { PDMPropertyInt32Value = propValue == true ? -1 : 0 };
            var task = new TcTaskTypeIdentification("Update_Part_SheetMetal_Task");
            TcPropertyPageUtility.CreateAndQueueTask(task, param, this.mTaskFactory);

            // Marked unverified even though the sheet-metal change is only queued.
            value.IsVerified = false;
            return null;
        }
    }
}
