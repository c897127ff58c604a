/*
 * Handles a form-tool-id change task in both the design and the manufacturing context, where each
 * Execute casts the task's parameter and calls SetFormToolId. A null parameter ends the work
 * before any part is fetched. Otherwise it reads FormToolType and takes one of two paths. A
 * non-empty value is written to every form feature in the parameter's feature list. An empty value
 * instead clears those features' FORM_TOOL_ID text attribute and sets missing alternative text to
 * "None". In both paths the part fetched from PDM is committed.
 */
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.DataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.Extensions;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.Services;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.Common.InfrastructureInterface;
using Valdano.DradaRio.SystemFW.AspectMessageManagement;
using Valdano.DradaRio.SystemFW.AspectProbelmChecker;
using System.ComponentModel.Composition;

using Valdano.DradaRio.Common.InfrastructureInterface.Exceptions;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
using Valdano.DradaRio.Common.InfrastructureInterface.BendTable;

using TechnologyGroupWindowHandling;
using System.Linq;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    [TcTaskTypeIdentification("Form_ToolId_Property_Change")]
    internal sealed class TcSetFormToolIdTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        [ImportingConstructor]
        public TcSetFormToolIdTaskExecutor(
            TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        void TiDesignCadTask.Execute(TiTask task)
        {
            // Gives null when AdditionalParam is not a TcCADParam, which SetFormToolId treats as
            // nothing to do.
            var cadParam = task.AdditionalParam as TcCADParam;
            this.SetFormToolId(cadParam);
        }

        void TiMfgCadTask.Execute(TiTask task)
        {
            var cadParam = task.AdditionalParam as TcCADParam;
            this.SetFormToolId(cadParam);
        }

        private void SetFormToolId(TcCADParam cadParam)
        {
            // A null parameter returns before the part is fetched, so nothing is committed in that
            // case.
            if (cadParam == null)
            {
                return;
            }

            // The features changed below come from cadParam, not from this part; the part is
            // fetched so it can be committed at the end.
            var cadPart = this.PDMAccessor.GetPDMObject<TcCADPart>(true);

            // The id applied to the features is taken from the parameter's FormToolType property.
            var formToolId = cadParam.FormToolType;
            if (!string.IsNullOrEmpty(formToolId))
            {
                // OfType keeps only TcCADFormFeature entries, so other feature kinds in the list
                // are skipped. An empty list changes nothing, but the part is still committed.
                var formFeatures = cadParam.CADFeatureList.OfType<TcCADFormFeature>();
                foreach (var cadFormFeature in formFeatures)
                {
                    cadFormFeature.UpdateFormToolId(formToolId);
                }
            }

            else
            {
                // With a null or empty id, the tool id attribute is removed from each form feature
                // instead of being set.
                var formFeatures = cadParam.CADFeatureList.OfType<TcCADFormFeature>();
                foreach (var cadFormFeature in formFeatures)
                {
                    cadFormFeature.SheetMetalForm.RemoveTextAttribute("FORM_TOOL_ID");
                    // Existing alternative text is kept; only a null or empty one is replaced with
                    // "None".
                    if (string.IsNullOrEmpty(cadFormFeature.FormAlternativeText))
                        cadFormFeature.UpdateFormAlternativeText("None");
                }
             
            }

            // Commits in both branches, including when no form features were found.
            this.UpdateAndCommitCadPart(cadPart);
        }
    }
}
