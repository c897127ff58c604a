/*
 * Forwards a default-form-state change from the property page as a
 * "Default_Form_State_Value_Change_Task" whose TcCADParam carries the new value as an Int32. It
 * then marks the change as not verified and returns no feedback.
 */
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.DesignToolList;
using System.Collections.Generic;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.BendProcessDataModel.Interfaces.BendPart;
using TiTaskFactory = Valdano.DradaRio.TaskFramework.TiTaskFactory;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// The update strategy update class for default form state
    /// </summary>
    internal sealed class TcDefaultFormStateUpdateValueStrategy : TcCadPartUpdatePropertyStrategy
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taskFactory">The task factory</param>
        public TcDefaultFormStateUpdateValueStrategy(TiTaskFactory taskFactory)
            : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            // The typed null picks the IEnumerable<TcPDMObject> constructor, so no objects are
            // attached and the count is 0; the value travels only in PDMPropertyInt32Value.
            // NewValue must hold a boxed int, because a boxed long or double makes the unboxing
            // cast throw InvalidCastException.
            var cadParam = new TcCADParam((IEnumerable<TcPDMObject>)null, 0) { PDMPropertyInt32Value = (int)value.NewValue };
            TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification("Default_Form_State_Value_Change_Task"), cadParam, mTaskFactory);
            value.IsVerified = false;

            return null;
        }
    }
}
