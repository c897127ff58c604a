using System.ComponentModel.Composition;
using System.Linq;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.Interface.AppFW.BaseFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Task Executor Class for Change of Form Template Alternative Text
    /// </summary>
    [TcTaskTypeIdentification("Form_Alternative_Text_Property_Change")]
    sealed class TcSetFormTemplateAlternativeTextTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        /// <summary>
        /// Creates a Set Form Template Alternative Text Task Executor object
        /// </summary>
        /// <param name="reactorCore">Reactor core object for document related settings</param>
        /// <param name="model">CAD data model object</param>
        /// <param name="pdmAccessor">PDM accessor object</param>
        [ImportingConstructor]
        public TcSetFormTemplateAlternativeTextTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        /// <summary>
        /// Executes the task and reacts to an selection change for form alternative
        /// </summary>
        /// <param name="task">The task object for form alternatives.</param>
        void TiDesignCadTask.Execute(TiTask task)
        {
            // Design and manufacturing tasks are handled identically; both interface
            // implementations forward the parameter.
            TcCADParam cadParam = task.AdditionalParam as TcCADParam;
            SetFormAlternativeText(cadParam);
        }

        /// <summary>
        /// Executes the task and reacts to an selection change for form alternative
        /// </summary>
        /// <param name="task">The task object for form alternatives.</param>
        void TiMfgCadTask.Execute(Valdano.DradaRio.TaskFramework.TiTask task)
        {
            TcCADParam cadParam = task.AdditionalParam as TcCADParam;
            SetFormAlternativeText(cadParam);
        }

        /// <summary>
        /// Sets or removes the alternative text of the form features
        /// </summary>
        /// <param name="cadParam">The parameter object for form alternatives.</param>
        void SetFormAlternativeText(TcCADParam cadParam)
        {
            // A missing parameter or one of another type is ignored, and nothing is committed.
            if (cadParam == null)
            {
                return;
            }

            TcCADPart cadPart = PDMAccessor.GetPDMObject<TcCADPart>(true);
            // FormToolType carries the alternative text. Null or empty means the text is removed
            // instead of set.
            string alternativeText = cadParam.FormToolType;

            if (!string.IsNullOrEmpty(alternativeText))
            {
                // Only form features are touched; OfType skips every other feature type in the
                // list.
                foreach (TcCADFormFeature formFeature in cadParam.CADFeatureList.OfType<TcCADFormFeature>())
                {
                    formFeature.UpdateFormAlternativeText(alternativeText);
                }
            }
            else
            {
                foreach (TcCADFormFeature formFeature in cadParam.CADFeatureList.OfType<TcCADFormFeature>())
                {
                    // Removal works on the sheet metal form directly, while setting goes through
                    // the feature's own update method.
                    formFeature.SheetMetalForm.RemoveTextAttribute("AlternativeText");
                }
            }
            // The part is committed in both branches, even when the list holds no form features.
            UpdateAndCommitCadPart(cadPart);
        }
    }
}
