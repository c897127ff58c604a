/*
 * Sends a design tool list choice from the property page to the task framework as a
 * "SheetMetal_Set_DesignToolList_Task" that carries the list name as text.
 */
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.DesignToolList;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;
using Valdano.DradaRio.ProcessDataModel;
using TiTaskFactory = Valdano.DradaRio.TaskFramework.TiTaskFactory;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// The strategy update class for design tool list
    /// </summary>
    internal sealed class TcDesignToolListUpdateValueStrategy : TcCadPartUpdatePropertyStrategy
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taskFactory">The task factory</param>
        public TcDesignToolListUpdateValueStrategy(TiTaskFactory taskFactory) : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            var taskType = new TcTaskTypeIdentification("SheetMetal_Set_DesignToolList_Task");
            // The name is whatever NewValue.ToString() yields, so a value that is not a string is
            // passed in its text form. A null NewValue throws before any task is created.
            var taskParameter = new TcSetDesignToolListNameTaskParam(value.NewValue.ToString());

            TcPropertyPageUtility.CreateAndQueueTask(taskType, taskParameter, mTaskFactory);
            // Set after the task is handed to CreateAndQueueTask, so the event is left unverified
            // for whoever reads it once UpdateValue returns null.
            value.IsVerified = false;

            return null;
        }
    }
}
