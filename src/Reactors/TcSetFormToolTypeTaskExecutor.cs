/*
 * Handles a form-tool-type change task in both the design and the manufacturing context; each
 * Execute casts the task's parameter and calls SetFormToolType. A null parameter ends the work
 * before any part is fetched. A non-empty FormToolType is passed to every form feature in the
 * parameter's feature list, and the resource value for "none" is mapped to the literal "None" as
 * the second argument. An empty value changes no features, but the part is still committed.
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
    [TcTaskTypeIdentification("Form_ToolType_Property_Change")]
    internal sealed class TcSetFormToolTypeTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        [ImportingConstructor]
        public TcSetFormToolTypeTaskExecutor(
            TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
            : base(reactorCore, model, pdmAccessor)
        {
        }

        void TiDesignCadTask.Execute(TiTask task)
        {
            var cadParam = task.AdditionalParam as TcCADParam;
            this.SetFormToolType(cadParam);
        }

        void TiMfgCadTask.Execute(TiTask task)
        {
            var cadParam = task.AdditionalParam as TcCADParam;
            this.SetFormToolType(cadParam);
        }

        private void SetFormToolType(TcCADParam cadParam)
        {
            // Returns before fetching the part, so a null parameter leads to no commit.
            if (cadParam == null)
            {
                return;
            }

            // Fetched only for the commit; the features updated come from cadParam.
            var cadPart = this.PDMAccessor.GetPDMObject<TcCADPart>(true);

            var formToolId = cadParam.FormToolType;
            // A null or empty type skips all feature updates, unlike the tool-id executor, which
            // clears attributes in that case.
            if (!string.IsNullOrEmpty(formToolId))
            {
                var formFeatures = cadParam.CADFeatureList.OfType<TcCADFormFeature>();
                // Only TcCADFormFeature entries are updated; other feature kinds are skipped.
                foreach (var cadFormFeature in formFeatures)
                {
                    // Copied for each feature so the mapping below never changes formToolId
                    // itself.
                    string toolType = formToolId;
                    // Example: if FormToolType equals CADViewModelResource.FORM_TOOL_TYPE_NONE,
                    // each feature gets that resource value and "None"; any other value X gets X
                    // twice.
                    if (toolType == CADViewModelResource.FORM_TOOL_TYPE_NONE)
                    {
                        toolType = "None";
                    }
                    cadFormFeature.UpdateFormToolType(formToolId, toolType);
                }
            }
           
            // Commits even when no feature was updated.
            this.UpdateAndCommitCadPart(cadPart);
        }
    }
}
