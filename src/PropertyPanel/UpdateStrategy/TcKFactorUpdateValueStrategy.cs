/*
 * Applies a new K-factor to the selected bend features by queueing a K-factor change task that
 * carries the value as a string. It reads its targets from the interaction resource manager's
 * selection instead of the event's objects. It queues the task without checking whether any value
 * actually changes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.TechnologyUtility;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
	/// <summary>
	/// Update strategy to handle kFactor changes.
	/// </summary>
	internal class TcKFactorUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
	{
		public TcKFactorUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, Valdano.DradaRio.TaskFramework.TiTaskFactory taskFactory) : base(pdmObject, irm, taskFactory)
		{
		}

		public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
		{
			// This is an unboxing cast, so NewValue must hold a double. A boxed int or a string
			// throws InvalidCastException.
			double kFactor = (double)value.NewValue;

			// Selected objects that are not bend features are dropped, and an empty list is still
			// passed on.
			List<TcCADFeature> cadFeatures = IRM.GetSelectedObjects().OfType<TcCADBendFeature>().Cast<TcCADFeature>().ToList();

			// The value is formatted with the current UI culture, so 0.44 becomes "0,44" under a
			// culture that uses a comma decimal separator.
			TcCADParam parameter = new TcCADParam(null, cadFeatures)
			{
				PDMPropertyStringValue = kFactor.ToString(CultureInfo.CurrentUICulture)
			};
			TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(CADTaskNames.KFactorChangeTask), parameter, TaskFactory);

			value.IsVerified = false;

			return null;
		}
	}
}
