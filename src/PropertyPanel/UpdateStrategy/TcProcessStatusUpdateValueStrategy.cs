/*
 * Handles a change of a feature's process status. The new value is parsed into TeProcessStatus.
 * The selected form features that do not yet have that status are collected, and the status is
 * passed as an integer to a process status change task queued through the task factory. The method
 * always returns null as its feedback.
 */
using System;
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
	/// Update strategy to handle feature's process status changes.
	/// </summary>
	internal class TcProcessStatusUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
	{
		public TcProcessStatusUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, Valdano.DradaRio.TaskFramework.TiTaskFactory taskFactory) : base(pdmObject, irm, taskFactory)
		{
		}

		public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
		{
			// Enum.Parse accepts a member name or a numeric string. Text matching neither throws
			// ArgumentException, and a null NewValue fails on ToString.
			TeProcessStatus processStatus = (TeProcessStatus)Enum.Parse(typeof(TeProcessStatus), value.NewValue.ToString());

			// Only form features whose status differs are kept, so a mixed selection of bends and
			// form features passes on just the form features that need changing.
			List<TcCADFeature> cadFormFeatures = IRM.GetSelectedObjects().Where(obj => obj is TcCADFeature)
										   .OfType<TcCADFormFeature>().Where((TcCADFormFeature cadFeature) => (cadFeature.FeatureProcessStatus != processStatus)).Cast<TcCADFeature>().ToList();

			TcCADParam parameter = new TcCADParam(null, cadFormFeatures)
			{
				PDMPropertyInt32Value = (int)processStatus
			};
			// The task is queued even when the filtered list is empty.
			TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(CADTaskNames.ProcessStatusChangeTask), parameter, TaskFactory);

			value.IsVerified = false;

			return null;
		}
	}
}
