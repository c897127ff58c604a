/*
 * Handles a change of the unfold strategy for CAD features. The event's objects are taken as CAD
 * features, and the new value is parsed into TeUnfoldStrategyType. Both go into a tool-types task
 * parameter that is queued as the unfold strategy change task. The method always returns null as
 * its feedback.
 */
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using System.Linq;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
	/// <summary>
	/// Update strategy to handle unfold strategy changes.
	/// </summary>
	internal class TcUnfoldStrategyUpdateValueCadFeatureStrategy : TcCadFeatureUpdatePropertyStrategy
	{
		public TcUnfoldStrategyUpdateValueCadFeatureStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, Valdano.DradaRio.TaskFramework.TiTaskFactory taskFactory) : base(pdmObject, irm, taskFactory)
		{
		}

		/// <summary>
		/// The Cast on the next line is deferred, so a non-feature object throws
		/// InvalidCastException only when the parameter's sequence is enumerated.
		/// </summary>
		public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
		{ IEnumerable<TcCADFeature> pdmObjects = value.PDMObjects.Cast<TcCADFeature>();
			object newValue = value.NewValue;
			
			// Parsing accepts a member name or a numeric string, throws ArgumentException for
			// anything else, and fails on a null NewValue.
			TeUnfoldStrategyType unfoldStrategyType = (TeUnfoldStrategyType)System.Enum.Parse(typeof(TeUnfoldStrategyType), newValue.ToString());
			// This parameter type takes the strategy as a constructor argument rather than through
			// an object initializer.
			var parameter = new TcCADToolTypesTaskParam(null, pdmObjects, unfoldStrategyType);

			// The task is queued on every call, with no check for features that already use this
			// strategy.
			TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification("Unfold_Strategy_Change_Cad_Feature_Task"), parameter, TaskFactory);
			value.IsVerified = false;
			return null;
		}
	}
}
