/*
 * Turns a bend-radius edit from the property panel into a queued sheet-metal task. The selected
 * objects are cast to bend features, and a wedged first bend ends the call with no task. Otherwise
 * the new length goes into a CAD parameter, and a task named by a literal string is queued through
 * the inherited task factory. The event args are then marked unverified. Every path returns null
 * feedback.
 */
using System.Collections.Generic;
using System.Linq;

using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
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
    /// To update the BendRadius in the viewmodel
    /// </summary>
    internal class TcBendRadiusUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
    {
        ///<summary>
        /// constructor to initialize strategy
        ///</summary>
        ///<param name="pdmObject">pdmobject currently selected by the user</param>
        ///<param name="irm">irm provider to get reference to the manager</param>
        ///<param name="taskFactory">reference to taskfactory</param>
        public TcBendRadiusUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, TiTaskFactory taskFactory)
            : base(pdmObject, irm, taskFactory)
        {
        }

        ///<summary>
        /// method to update the book bend radius
        ///</summary>
        ///<param name="value">value to be updated</param>
        ///<returns>always null</returns>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            IEnumerable<TcCADBendFeature> cadBendFeature = value.PDMObjects.Cast<TcCADBendFeature>();
            // Only the first selected feature's bending type is checked, so a wedged first bend
            // blocks the change for the whole selection. Cast is deferred, so an object that is
            // not a bend feature first fails here, when FirstOrDefault enumerates it.
            if (cadBendFeature.FirstOrDefault().BendingType == TeBendingType.Wedged)
            {
                // Returning here leaves IsVerified untouched.
                return null;
            }

            // The whole feature sequence goes to the parameter, and the unboxing cast needs
            // NewValue to be a TcLength.
            TcCADParam taskParam = new TcCADParam(null, cadBendFeature)
            {
                PDMPropertyLengthValue = (TcLength)value.NewValue
            };
            TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification("SheetMetal_Change_Bend_Radius_Task"), taskParam, TaskFactory);
            // The flag is cleared only once a task has been queued.
            value.IsVerified = false;
            return null;
        }
    }
}
