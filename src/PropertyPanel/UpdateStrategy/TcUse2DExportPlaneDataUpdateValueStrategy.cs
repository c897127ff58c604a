/*
 * Passes a change to the use-2D-export-plane-data setting from the property page as the task named
 * by USE2_D_EXPORT_PLANE_DATA_CHANGE_TASK. It then marks the change as not verified and returns no
 * feedback.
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
using TiTaskFactory = Valdano.DradaRio.TaskFramework.TiTaskFactory;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// The strategy update class for 2D plane data
    /// </summary>
    internal sealed class TcUse2DExportPlaneDataUpdateValueStrategy : TcCadPartUpdatePropertyStrategy
    {
        private const string USE2_D_EXPORT_PLANE_DATA_CHANGE_TASK = "Use_2D_Export_Plane_Data_Task";
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taskFactory">The task factory</param>
        public TcUse2DExportPlaneDataUpdateValueStrategy(TiTaskFactory taskFactory) : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            // The setting goes as text: whatever NewValue holds, its ToString() result is stored
            // in PDMPropertyStringValue, so a bool would become "True" or "False". The typed null
            // with count 0 attaches no objects.
            var cadParam = new TcCADParam((IEnumerable<TcPDMObject>)null, 0) { PDMPropertyStringValue = value.NewValue.ToString() };
            TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(USE2_D_EXPORT_PLANE_DATA_CHANGE_TASK), cadParam, mTaskFactory);
            value.IsVerified = false;

            // Null means the caller gets no feedback object.
            return null;
        }
    }
}
