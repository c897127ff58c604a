/*
 * Handles an edit to the bend-step count. It writes the count into a CAD parameter and queues a
 * sheet-metal task. Before that, it toggles the pre-bend angle row in the shared property-state
 * map for the CAD container.
 */
using System.Collections.Generic;
using System.Linq;

using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.LocalizationFramework;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CMDParam.TechnologyUtility;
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

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// To update the BendSteps in the viewmodel
    /// </summary>
    internal class TcBendStepsUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
    {
        ///<summary>
        /// constructor to initialize strategy
        ///</summary>
        ///<param name="pdmObject">pdmobject currently selected by the user</param>
        ///<param name="irm">irm provider to get reference to the manager</param>
        ///<param name="taskFactory">reference to taskfactory</param>
        public TcBendStepsUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, TiTaskFactory taskFactory)
            : base(pdmObject, irm, taskFactory)
        {
        }

        ///<summary>
        /// method to update the book bend steps
        ///</summary>
        ///<param name="value">value to be updated</param>
        ///<returns>always null</returns>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            IEnumerable<TcCADBendFeature> cadBendFeature = value.PDMObjects.Cast<TcCADBendFeature>();
            // An unboxing cast, so NewValue must be a boxed int.
            int newvalue = (int)value.NewValue;
            // The map comes from a singleton, so the visibility change is seen by every panel that
            // reads the CAD container's state.
            var map = TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.CADContainer);
            // The row stays visible for one step or fewer and hides for more: 1 gives true, 3
            // gives false, and 0 or a negative count also gives true. This runs before the task is
            // queued, whatever the task's outcome.
            map["PreBendAngle"].Visibility = (newvalue <= 1);
            TcCADParam taskParam = new TcCADParam(null, cadBendFeature)
            {
                PDMPropertyInt32Value = newvalue
            };
            // The task is named by a literal string rather than a CADTaskNames constant.
            TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification("SheetMetal_Change_Bend_Steps_Task"), taskParam, TaskFactory);
            // The flag is cleared after queueing, as in the other value strategies here.
            value.IsVerified = false;
            return null;
        }
    }
}
