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
    /// To update the BendAngle in the viewmodel
    /// </summary>
    internal class TcBendAngleUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
    {
        ///<summary>
        /// constructor to initialize strategy
        ///</summary>
        ///<param name="pdmObject">pdmobject currently selected by the user</param>
        ///<param name="irm">irm provider to get reference to the manager</param>
        ///<param name="taskFactory">reference to taskfactory</param>
        public TcBendAngleUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, TiTaskFactory taskFactory)
            : base(pdmObject, irm, taskFactory)
        {
        }

        ///<summary>
        /// method to update the book bend angle
        ///</summary>
        ///<param name="value">value to be updated</param>
        ///<returns>always null</returns>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            // Every selected object must be a bend feature. Cast is deferred, so an object of
            // another type throws InvalidCastException only when the sequence is enumerated, not
            // on this line.
            IEnumerable<TcCADBendFeature> cadBendFeature = value.PDMObjects.Cast<TcCADBendFeature>();
            // One parameter object covers the whole selection, so every selected bend gets the
            // same angle. NewValue must hold a TcAngle or the cast throws.
            TcCADParam taskParam = new TcCADParam(null, cadBendFeature)
            {
                PDMPropertyAngleValue = (TcAngle)value.NewValue
            };
            // The angle is queued as a task here, not applied, so the features keep their old
            // angle until the task runs.
            TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification("SheetMetal_Change_Bend_Angle_Task"), taskParam, TaskFactory);
            // The edit is flagged as not yet verified because only the queued task applies it.
            value.IsVerified = false;
            return null;
        }
    }
}
