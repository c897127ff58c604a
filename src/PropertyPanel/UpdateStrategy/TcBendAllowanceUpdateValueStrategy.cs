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
    /// To update the BendAllowance in the viewmodel
    /// </summary>
    internal class TcBendAllowanceUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
    {
        ///<summary>
        /// constructor to initialize strategy
        ///</summary>
        ///<param name="pdmObject">pdmobject currently selected by the user</param>
        ///<param name="irm">irm provider to get reference to the manager</param>
        ///<param name="taskFactory">reference to taskfactory</param>
        public TcBendAllowanceUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm, TiTaskFactory taskFactory)
            : base(pdmObject, irm, taskFactory)
        {
        }

        ///<summary>
        /// method to update the book bend allowance
        ///</summary>
        ///<param name="value">value to be updated</param>
        ///<returns>always null</returns>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            // Any CAD feature is accepted here, not just bend features. Cast is deferred, so an
            // object of another type throws only when the sequence is enumerated.
            IEnumerable<TcCADFeature> cadBendFeature = value.PDMObjects.Cast<TcCADFeature>();
            // All selected features share one parameter object, so they all get the same
            // allowance. NewValue must hold a TcLength or the cast throws.
            TcCADParam taskParam = new TcCADParam(null, cadBendFeature)
            {
                PDMPropertyLengthValue = (TcLength)value.NewValue
            };
            // The allowance is queued as a task here, not applied, so the features keep their old
            // value until the task runs.
            TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification("SheetMetal_Change_Bend_Allowance_Task"), taskParam, TaskFactory);
            // The edit is flagged as not yet verified because only the queued task applies it.
            value.IsVerified = false;
            return null;
        }
    }
}
