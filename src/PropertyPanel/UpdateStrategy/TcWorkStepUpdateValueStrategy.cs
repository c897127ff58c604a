using System;
using System.Collections.Generic;
using System.Linq;

using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// To update the work step of the selected bends
    /// </summary>
    internal class TcWorkStepUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
    {
        public TcWorkStepUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, TiTaskFactory taskFactory)
            : base(pdmObject, irm, taskFactory)
        {
        }

        /// <summary>
        /// Queues the "WorkStep_Change" task carrying the selected bends and the new work step.
        /// </summary>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            IEnumerable<TcCADBendFeature> cadBendFeatures = value.PDMObjects.OfType<TcCADBendFeature>().ToList();
            var workStep = (TeWorkStep)Enum.Parse(typeof(TeWorkStep), value.NewValue.ToString());
            TcCADParam taskParam = new TcCADParam(null, cadBendFeatures)
            {
                PDMPropertyInt32Value = (int)workStep
            };
            TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification("WorkStep_Change"), taskParam, TaskFactory);
            // Left unverified until the queued task has applied the work step.
            value.IsVerified = false;
            return null;
        }
    }
}
