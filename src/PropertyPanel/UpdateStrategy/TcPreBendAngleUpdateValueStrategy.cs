/*
 * Sends a pre-bend angle edit to the task system. The event's objects are taken as bend features
 * and packed with the new angle into a parameter. That parameter is queued for the sheet metal
 * pre-bend angle task without any filtering or change check. The method always returns null as its
 * feedback.
 */
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
	/// <summary>
	/// Update strategy to handle preBendAngle changes
	/// </summary>
	internal class TcPreBendAngleUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
    {
        public TcPreBendAngleUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, Valdano.DradaRio.TaskFramework.TiTaskFactory taskFactory) : base(pdmObject, irm, taskFactory)
        {
        }

        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            // Cast is deferred, so a non-bend object surfaces as InvalidCastException only when
            // the sequence is later enumerated.
            IEnumerable<TcCADBendFeature> bendFeatures = value.PDMObjects.Cast<TcCADBendFeature>();

            // NewValue must already hold a TcAngle, because a cast from object performs no
            // conversion and otherwise throws InvalidCastException.
            TcCADParam parameter = new TcCADParam(null, bendFeatures)
            {
                PDMPropertyAngleValue = (TcAngle) value.NewValue
            };
            // The task is identified by this local literal name instead of an entry from
            // CADTaskNames.
            const string preBendAngleChangedTask = "SheetMetal_Change_Pre_Bend_Angle_Task";
            TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(preBendAngleChangedTask), parameter, TaskFactory);

            value.IsVerified = false;

            return null;
        }
	}
}
