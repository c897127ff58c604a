/*
 * Passes an export geometry type change from the property page to the task framework as the task
 * named by EXPORT_GEMETRY_TYPE_DATA_CHANGE_TASK. The value goes as text in a TcCADParam, and the
 * change is then marked as not verified.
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
    /// The strategy update class for export geometry type
    /// </summary>
    internal sealed class TcExportGeometryTypeUpdateValueStrategy : TcCadPartUpdatePropertyStrategy
    {
        /// <summary>
        /// Identifier handed to TcTaskTypeIdentification. Any change to this text changes which
        /// task type is requested.
        /// </summary>
        private const string EXPORT_GEMETRY_TYPE_DATA_CHANGE_TASK = "Export_Geometry_Type_Data_Task";
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taskFactory">The task factory</param>
        public TcExportGeometryTypeUpdateValueStrategy(TiTaskFactory taskFactory) : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            // The typed null selects the IEnumerable<TcPDMObject> constructor with count 0, so no
            // objects are attached. The new value rides only in PDMPropertyStringValue, as its
            // ToString() text.
            var cadParam = new TcCADParam((IEnumerable<TcPDMObject>)null, 0) { PDMPropertyStringValue = value.NewValue.ToString() };
            TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(EXPORT_GEMETRY_TYPE_DATA_CHANGE_TASK), cadParam, mTaskFactory);
            value.IsVerified = false;

            return null;
        }
    }
}
