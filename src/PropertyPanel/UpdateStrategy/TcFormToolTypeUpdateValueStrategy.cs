/*
 * Handles an edit of the form tool type on the property page. Only the form features whose current
 * type differs from the new value are gathered. A form-tool-type change task is queued for them
 * through the task factory only if at least one remains. The method always returns null as its
 * feedback.
 */
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
	/// <summary>
	/// Update strategy to handle form tool type changes.
	/// </summary>
	internal class TcFormToolTypeUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
    {
        public TcFormToolTypeUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, Valdano.DradaRio.TaskFramework.TiTaskFactory taskFactory) : base(pdmObject, irm, taskFactory)
        {
        }

        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
			// Cast runs lazily, so a non-form object in PDMObjects throws InvalidCastException
			// when ToList enumerates it, not on this line.
			IEnumerable<TcCADFormFeature> formFeatures = value.PDMObjects.Cast<TcCADFormFeature>();
			string formToolType = value.NewValue.ToString();

			// Example: if the new type is already set on all selected features, this list is empty
			// and the branch below is skipped.
			List<TcCADFeature> cadFormFeatures = formFeatures.Where((TcCADFormFeature selectedFormFeature) => (selectedFormFeature.FormToolType != formToolType)).Cast<TcCADFeature>().ToList();

			if (cadFormFeatures.Any())
			{
				TcCADParam parameter = new TcCADParam(null, cadFormFeatures)
				{
					FormToolType = formToolType
				};

				TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(CADTaskNames.FormToolTypePropertyChangeTask), parameter, TaskFactory);

				// IsVerified is cleared only on the path where a task was actually queued.
				value.IsVerified = false;
			}

			return null;
		}
	}
}
