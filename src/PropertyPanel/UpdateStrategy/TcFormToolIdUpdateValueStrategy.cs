/*
 * Handles an edit of the form tool id on the property page. The selected form features whose id
 * differs from the new value are collected, and if any remain, a form-tool-id change task is
 * queued through the task factory with those features and the new value in its parameter. No
 * feedback object is returned in any case.
 */
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// Update strategy to handle form tool Id changes.
    /// </summary>
    internal class TcFormToolIdUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
    {
        public TcFormToolIdUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, Valdano.DradaRio.TaskFramework.TiTaskFactory taskFactory) : base(pdmObject, irm, taskFactory)
        {
        }

        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
			// Cast is deferred, so an object that is not a form feature raises
			// InvalidCastException only when ToList enumerates the sequence below.
			IEnumerable<TcCADFormFeature> formFeatures = value.PDMObjects.Cast<TcCADFormFeature>();
			string formToolType = value.NewValue.ToString();

			// Features that already have the new id are left out. For example, three selected
			// features with two already matching give a list of one.
			List<TcCADFeature> cadFormFeatures = formFeatures.Where((TcCADFormFeature selectedFormFeature) => (selectedFormFeature.FormToolId != formToolType)).Cast<TcCADFeature>().ToList();

			// When every feature already matches, no task is queued and IsVerified is not touched.
			if (cadFormFeatures.Any())
			{
				TcCADParam parameter = new TcCADParam(null, cadFormFeatures)
				{
					FormToolType = formToolType
				};

				TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(CADTaskNames.FormToolIdPropertyChangeTask), parameter, TaskFactory);

				value.IsVerified = false;
			}

			return null;
		}
	}
}
