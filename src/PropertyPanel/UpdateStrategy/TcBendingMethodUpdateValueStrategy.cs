/*
 * Handles a bending-method change. It rebuilds the upper and lower tool-type choices, writes the
 * new method straight onto the first selected feature, and queues a change task for the selected
 * bend features. Tool lists are only recomputed when a CAD part is present and the first object is
 * a bend feature. A technology provider is taken from the interaction resource manager's data
 * scope. The drop-downs in the shared CAD property map are refreshed whether or not that recompute
 * happened.
 */
using System;
using System.Linq;
using System.Windows.Media.Media3D;

using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.LocalizationFramework;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BendProcessDataModel.Interfaces.Technology.TechnologyConfig;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Interface.AppFW.BaseFramework;
using Valdano.DradaRio.CoreComponents.Interface.SpaceClaimInfra.ViewModel;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.DataModelLibrary;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SpaceClaimInfra.StartupComponent;
using Valdano.DradaRio.SpaceClaimInfra.ViewModel;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TaskFramework.Tasks;
using Valdano.DradaRio.TaskFramework.Tasks.Sheetmetal;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// To update the bending method in the viewmodel
    /// </summary>
    internal class TcBendingMethodUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
    {
        ///<summary>
        /// constructor to initialize strategy
        ///</summary>
        ///<param name="pdmObject">pdmobject currently selected by the user</param>
        ///<param name="irm">irm provider to get reference to the manager</param>
        ///<param name="taskFactory">reference to taskfactory</param>
        public TcBendingMethodUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, TiTaskFactory taskFactory)
            : base(pdmObject, irm, taskFactory)
        {
        }

        /// <summary>
        /// method is used to update the bendmethod in the TiPropertyCollection
        /// </summary>
        /// <param name="value">TcPropertyChangedEventArgs object which contain necessary parameters to update the property</param>
        /// <returns>always null</returns>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            TcCADFeature firstVM = value.PDMObjects.FirstOrDefault() as TcCADFeature;
            // A selection that is empty or whose first object is not a CAD feature does nothing
            // and returns null.
            if (firstVM != null)
            {
                TcCADBendFeature cadBendFeature = firstVM as TcCADBendFeature;
                // Without a part or a bend feature, the drop-downs are filled from this
                // default-constructed container.
                var toolTypes = new TsToolTypeDataContainer();
                if (CADPart != null && cadBendFeature != null)
                {
                    TiBendTechnologyProvider bendProvider = TcBendTechnologyProviderFactory.GetBendToolProvider(IRM.DataScope);
                    var toolTypesUpdater = new TcToolTypesUpdater();
                    // This runs before the new method is assigned below, so any read of BendMethod
                    // inside the updater sees the previous value.
                    toolTypes = toolTypesUpdater.UpdateUpperAndLowerToolLists(cadBendFeature, CADPart, bendProvider);
                }

                var map = TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.CADContainer);

                // Enum.Parse is case-sensitive and throws ArgumentException for an undefined name.
                // Only the first selected view model is updated here; the rest are left to the
                // queued task.
                firstVM.BendMethod = (TeBendingMethod)Enum.Parse(typeof(TeBendingMethod), value.NewValue.ToString());
                // The none entry is always first: upper types [A, B] become [None, A, B].
                map["UpperToolType"].StandardValues = new[] { CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE }.Concat(toolTypes.UpperToolTypes).ToList();
                map["UpperToolType"].IsReadOnly = false;

                map["LowerToolType"].StandardValues = new[] { CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE }.Concat(toolTypes.LowerToolTypes).ToList();
                // Both tool drop-downs are unlocked on every method change, even when their lists
                // hold only the none entry.
                map["LowerToolType"].IsReadOnly = false;
                // The task's targets come from the base-class helper, not from the event's
                // PDMObjects.
                var selectedSpaceClaimObjects = GetSelectedCadBendFeatures();
                var taskParam = new TcCADParam(null, selectedSpaceClaimObjects)
                {
                    PDMPropertyStringValue = value.NewValue.ToString()
                };

                // Unlike the other strategies here, this one leaves IsVerified unchanged after
                // queueing.
                TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(CADTaskNames.BendMethodChangeTask), taskParam, TaskFactory);
            }
            // The return value is null whether or not a task was queued.
            return null;
        }
    }
}
