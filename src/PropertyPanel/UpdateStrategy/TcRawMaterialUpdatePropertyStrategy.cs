using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.CADInfrastructure;
using System.Linq;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using System.Collections.Generic;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using TiTaskFactory = Valdano.DradaRio.TaskFramework.TiTaskFactory;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// The strategy update class for raw material
    /// </summary>
    internal sealed class TcRawMaterialUpdatePropertyStrategy : TcCadPartUpdatePropertyStrategy
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taskFactory">The task factory</param>
        public TcRawMaterialUpdatePropertyStrategy(TiTaskFactory taskFactory)
            : base(taskFactory)
        {
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            // The raw material is looked up by name. The name must resolve, because its Material
            // and Thickness are read below.
            var rawMaterialName = value.NewValue.ToString();
            var propertyMap = TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.TC_INSTANCEVIEW);
            // A TcCADPart must be among the edited objects, since the part is dereferenced for its
            // thickness.
            var part = value.PDMObjects.OfType<TcCADPart>().FirstOrDefault();
            var rawMaterial = new TcMaterialProviderFactory().GetMaterialProvider().GetRawMaterialByName(rawMaterialName);

            // The thickness list is refreshed from the raw material's base material name, not from
            // the raw material name. This keeps it consistent with a material name edit.
            TcThicknessUtility.RefreshThicknessList(rawMaterial.Material.Name, propertyMap, part.GetThickness(), part.IsDirty, true);

            var taskType = new TcTaskTypeIdentification(CADTaskNames.SolutionOfMaterialNotAssigned);
            // The raw material's thickness is converted to meters before it is stored. The base
            // material's external name is passed as the string value, the same field and name the
            // material name strategy fills.
            var taskParameter = new TcCADParam((IEnumerable<TcPDMObject>)null, 0)
                                                    { 
                                                        RawMaterialName = rawMaterial.RawMaterialName,
                                                        RawMaterialId = rawMaterial.Id,
                                                        RawMaterailThickness = rawMaterial.Thickness.ToMeter(),
                                                        PDMPropertyStringValue = rawMaterial.Material.ExternalName
                                                    };

            TcPropertyPageUtility.CreateAndQueueTask(taskType, taskParameter, mTaskFactory);
            // Marked unverified until the queued task runs.
            value.IsVerified = false;

            return null;
        }
    }
}
