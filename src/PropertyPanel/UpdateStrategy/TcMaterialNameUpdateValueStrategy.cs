/*
 * Handles a material name change in two steps: it first refreshes the instance-view thickness
 * choices for the new material, then requests the task named by
 * CADTaskNames.SolutionOfMaterialNotAssigned with the name as text. Unlike the other strategies
 * here, it does not touch IsVerified, so the event keeps whatever value it arrived with.
 */
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.CADInfrastructure;
using System.Linq;
using Valdano.DradaRio.ValdanoTechinfra;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using System.Collections.Generic;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using TiTaskFactory = Valdano.DradaRio.TaskFramework.TiTaskFactory;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// The strategy update class for material name
    /// </summary>
    internal sealed class TcMaterialNameUpdateValueStrategy : TcCadPartUpdatePropertyStrategy
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taskFactory">The task factory</param>
        public TcMaterialNameUpdateValueStrategy(TiTaskFactory taskFactory) : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            var materialName = value.NewValue.ToString();
            var propertyMap = TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.TC_INSTANCEVIEW);
            // Only the first TcCADPart among the changed objects is used. At least one must be
            // present, because its thickness and IsDirty flag are read on the next line.
            var part = value.PDMObjects.OfType<TcCADPart>().FirstOrDefault();
            TcThicknessUtility.RefreshThicknessList(materialName, propertyMap, part.GetThickness(), part.IsDirty, true);

            var taskType = new TcTaskTypeIdentification(CADTaskNames.SolutionOfMaterialNotAssigned);

            // TcRawMaterialUpdatePropertyStrategy fills the same task type and field, and adds the
            // raw-material fields.
            var taskParameter = new TcCADParam((IEnumerable<TcPDMObject>)null, 0) { PDMPropertyStringValue = materialName };

            TcPropertyPageUtility.CreateAndQueueTask(taskType, taskParameter, mTaskFactory);

            return null;
        }
    }
}
