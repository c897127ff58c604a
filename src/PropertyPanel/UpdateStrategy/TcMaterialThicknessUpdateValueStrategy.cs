/*
 * Forwards a part thickness change from the property page as the task named by
 * CADTaskNames.PartThicknessChangeProblem. It then marks the change as not verified and returns no
 * feedback.
 */
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.DesignInfrastructure;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.DesignToolList;
using System.Collections.Generic;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.ProcessDataModel;
using TiTaskFactory = Valdano.DradaRio.TaskFramework.TiTaskFactory;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// The strategy update class for material thickness
    /// </summary>
    internal sealed class TcMaterialThicknessUpdateValueStrategy : TcCadPartUpdatePropertyStrategy
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taskFactory">The task factory</param>
        public TcMaterialThicknessUpdateValueStrategy(TiTaskFactory taskFactory) : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            var taskType = new TcTaskTypeIdentification(CADTaskNames.PartThicknessChangeProblem);
            // NewValue must already hold a TcLength, or the cast throws InvalidCastException. The
            // typed null and 0 attach no objects, an empty string fills the third argument and the
            // last flag is false, so the length is the only value taken from the event.
            var taskParameter = new TcThicknessAssignmentTaskParam((IEnumerable<TcPDMObject>)null, 0, string.Empty, (TcLength)value.NewValue, false);
            
            TcPropertyPageUtility.CreateAndQueueTask(taskType, taskParameter, mTaskFactory);
            // Cleared only after the task has been handed over.
            value.IsVerified = false;

            return null;
        }
    }
}
