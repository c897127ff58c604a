using System.Collections.Generic;
using System.Linq;

using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.LocalizationFramework;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Interface.AppFW.BaseFramework;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TaskFramework.Tasks.Sheetmetal;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.UpdateStrategy
{
    /// <summary>
    /// To update the FormAlternativeText in the viewmodel
    /// </summary>
    internal class TcFormAlternativeTextUpdateValueStrategy : TcCadFeatureUpdatePropertyStrategy
    {
        /// <summary>
        /// constructor to initialize strategy
        /// </summary>
        /// <param name="pdmObject">pdmobject currently selected by the user</param>
        /// <param name="irm">irm provider to get reference to the manager</param>
        /// <param name="taskFactory">reference to taskfactory</param>
        public TcFormAlternativeTextUpdateValueStrategy(TcPDMObject pdmObject, TiInteractionResourceManager irm,
            TiTaskFactory taskFactory)
            : base(pdmObject, irm, taskFactory)
        {
        }

        /// <summary>
        /// method is used to update the value of form alt in the TiPropertyCollection
        /// </summary>
        /// <param name="value">TcPropertyChangedEventArgs object which contain necessary parameters to update the property</param>
        /// <returns>always null</returns>
        public override TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value)
        {
            IEnumerable<TcCADFormFeature> cadBendFeature = value.PDMObjects.Cast<TcCADFormFeature>();
            // ToString throws NullReferenceException when NewValue is null.
            string formToolType = value.NewValue.ToString();

            // Features that already have the new text are dropped, and the comparison is ordinal
            // and case-sensitive. For example, if three features are selected and two already
            // carry the text, the task covers one.
            List<TcCADFeature> cadBendFeatureViewModels = cadBendFeature.Where(selectedFormFeature =>
                    selectedFormFeature.FormAlternativeText != formToolType).Cast<TcCADFeature>()
                .ToList();

            // When every feature already has the text, no task is queued and IsVerified keeps its
            // earlier value.
            if (cadBendFeatureViewModels.Any())
            {
                TcCADParam taskParam = new TcCADParam(null, cadBendFeatureViewModels)
                {
                    FormToolType = formToolType
                };

                TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(CADTaskNames.FormAlternativeTextPropertyChangeTask), taskParam, TaskFactory);
                // The edit is flagged as unverified only when a task was actually queued.
                value.IsVerified = false;
            }
            return null;
        }
    }
}
