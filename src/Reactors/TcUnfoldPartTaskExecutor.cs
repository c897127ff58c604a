/*
 * Runs an unfold step for either a design or a manufacturing node, depending on which explicit
 * interface the task framework calls. Both paths initialize node data and then share UnfoldPart.
 * UnfoldPart reuses a valid CAD part or builds a new one, checks tool categories against the bend
 * technology provider, and unfolds the part when it has geometry. The combined outcome is stored
 * on the part's IsValid, which decides whether the task is marked completed or a status message is
 * reported and logged.
 */
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW.SystemServices;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using System.Linq;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.Common.Infrastructure;
using System.ComponentModel.Composition;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.Common.Infrastructure.Logging;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    /// <summary>
    /// Task executor for the "Unfold_UnfoldPart" process step
    /// </summary>
    [TcTaskTypeIdentification("Unfold_UnfoldPart")]
    internal sealed class TcUnfoldPartTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
    {
        [ImportingConstructor]
        public TcUnfoldPartTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            this.PDMManager = pdmManager;
        }

        [UsedImplicitly]
        private TiPDMManager PDMManager
        {
            get;
            set;
        }

        /// <summary>
        /// Design path; when InitializeDesignNodeData returns false, nothing runs and the task is
        /// not marked completed.
        /// </summary>
        void TiDesignCadTask.Execute(TiTask task)
        {
            if (InitializeDesignNodeData())
            {
                UnfoldPart(task, this.DesignPart);
            }
        }

        /// <summary>
        /// Manufacturing counterpart of the design path, using InitializeMfgNodeData and MfgPart.
        /// </summary>
        void TiMfgCadTask.Execute(TiTask task)
        {
            if (InitializeMfgNodeData())
            {
                UnfoldPart(task, this.MfgPart);
            }
        }

        private void UnfoldPart(TiTask task, TcPDMObject pdmObject)
        {
            try
            {
                // Starts true so an existing valid CAD part that is reused stays valid; otherwise
                // it takes the result of the build.
                bool isValidCadPart = true;

                // A part is rebuilt only when it is missing or marked invalid.
                if (this.CadPart == null || !this.CadPart.IsValid)
                {
                    isValidCadPart = BuildCadPart(this.PDMManager, pdmObject, false);
                }
                if (this.CadPart != null)
                {
                    TiBendTechnologyProvider bendToolProvider = TcBendTechnologyProviderFactory.GetBendToolProvider(this.PDMAccessor);
                    // The && short-circuits, so a failed build skips the tool check along with its
                    // messages and possible StopExecution.
                    isValidCadPart = isValidCadPart && this.VerifyToolCategory(bendToolProvider, this.CadPart);

                    if (this.CadPart.HasGeometry)
                    {
                        // The &= does not short-circuit, so the unfold still runs when earlier
                        // checks failed; for example, a valid build with a failed tool check still
                        // unfolds, and the result stays false.
                        isValidCadPart &= UnfoldPart(this.PDMManager);
                    }

                    this.CadPart.IsValid = isValidCadPart;

                    UpdateProblemStatus();

                    if (CadPart.IsValid)
                    {
                        task.MarkStatusCompleted();
                    }
                    else
                    {
                        TcMessageUtility.ReportStatus(23311095, TeMessageType.Message);
                        TcMessageUtility.LogMessageInEnglish(23311095, TeLoggingLevel.Error);
                    }
                }

                // Commit happens even when CadPart is null; with no output URIs, FirstOrDefault
                // passes the default value.
                PDMAccessor.CommitData(this.CadPart, ReactorCore.ReactorInfo.OutputUriList.FirstOrDefault(), ReactorCore.TaskToken);
                this.Model.RenderCustomObject = true;
            }
            finally
            {
                // The node is released whether the steps above succeed or throw.
                this.PDMAccessor.ReleaseNode<TcCADPart>();
            }
        }

        /// <summary>
        /// Returns true only if every tool-category check is true, and All also gives true for an
        /// empty sequence. On TcGeometryException, reactor execution is stopped and false is
        /// returned without reporting a message.
        /// </summary>
        private bool VerifyToolCategory(TiBendTechnologyProvider bendToolProvider, TcCADPart cadPart)
        {
            bool result = false;
            try
            {
                result = cadPart.VerifyToolCategory(bendToolProvider).All(isValid => isValid == true);

                if (!result)
                {
                    TcMessageUtility.ReportStatus(23311096, TeMessageType.Message);
                    TcMessageUtility.LogMessageInEnglish(23311096, TeLoggingLevel.Error);
                }
            }
            catch (TcGeometryException)
            {
                this.ReactorCore.StopExecution(true);
            }
            return result;
        }
    }
}
