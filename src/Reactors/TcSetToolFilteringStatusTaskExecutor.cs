/*
 * Handles the task that disables tool filtering, in both the design and the manufacturing context.
 * Each path first runs the tool filter label command and then initializes node data. The design
 * path then only records validation problems, commits the part and requests rendering. The
 * manufacturing path also re-unfolds the part and checks its tool types before doing the same.
 */
using System.ComponentModel.Composition;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BendProcessDataModel.Interfaces;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.StartupComponent;
using Valdano.DradaRio.SpaceClaimInfra.ViewModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    [TcTaskTypeIdentification("DisableToolFiltering")]
    internal sealed class TcSetToolFilteringStatusTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        [ImportingConstructor]
        public TcSetToolFilteringStatusTaskExecutor(TcReactorCore reactorCore, TiCADModel model,
            TcPDMAccessor pdmAccessor, TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            this.PDMManager = pdmManager;
        }

        [UsedImplicitly]
        private TiPDMManager PDMManager { get; set; }

        #region TiCADAppTask implementation
        void TiDesignCadTask.Execute(TiTask task)
        {
            DisableToolFilter();
            this.InitializeDesignNodeData();
            // When there is no CAD part, the filter command has still run but nothing is validated
            // or committed.
            if (this.CadPart != null)
            {
                this.AddValidationProblem();
                this.CommitCadPart();
                this.Model.RenderCustomObject = true;
            }
        }

        void TiMfgCadTask.Execute(TiTask task)
        {
            DisableToolFilter();
            this.InitializeMfgNodeData();
            this.ValidateMfgCadPart();
        }
        #endregion TiCADAppTask implementation

        #region Private methods
        /// <summary>
        /// The command is looked up by name in the registered command manager and executed
        /// directly, with no check on the lookup result.
        /// </summary>
        private static void DisableToolFilter()
        {
            TiCommandManager commandManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>();
            var command = commandManager.GetCommandByName("ToolFilterLabelCommand");
            command.Execute();
        }

        private void ValidateMfgCadPart()
        {
            if (this.CadPart != null)
            {
                // Because && short-circuits, the tool-type check with the bend technology provider
                // runs only when unfolding succeeds, and a failed unfold leaves the part invalid.
                bool isPartValid = this.UnfoldPart(this.PDMManager);
                TiBendTechnologyProvider bendTechnologyProvider =
                    TcBendTechnologyProviderFactory.GetBendToolProvider(this.PDMAccessor);
                isPartValid = isPartValid && this.ValidateToolTypesGam(bendTechnologyProvider);

                // The validity is stored before UpdateProblemStatus and AddValidationProblem, so
                // those calls see the new result before the part is committed.
                this.CadPart.IsValid = isPartValid;
                this.UpdateProblemStatus();
                this.AddValidationProblem();
                this.CommitCadPart();
                this.Model.RenderCustomObject = true;
            }
        }
        #endregion Private methods
    }
}
