/*
 * Runs the sheet metal identification task only after a two-step license check. A challenge is
 * checked against the IdentifySheetMetalComponents feature. The server response is then compared
 * with the response from that check. If either step fails, an error is reported and logged and the
 * task is reopened. Only when both pass is the design node data loaded, the model flag set and the
 * CAD part committed.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Licensing;
using Valdano.DradaRio.TaskFramework;
using Valdano.Licensing.Base.Results;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    ///     Executor of the task IdentifySheetMetalComponents.
    ///     The task is import ant for the CardRom Licensing.
    /// </summary>
    [TcTaskTypeIdentification("Identify_Sheetmetal_Components")]
    internal sealed class TcIdentifySheetMetalComponentsTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
    {
        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="reactorCore"></param>
        /// <param name="model"></param>
        /// <param name="pdmAccessor"></param>
        /// <param name="pdmManager"></param>
        [ImportingConstructor]
        public TcIdentifySheetMetalComponentsTaskExecutor(TcReactorCore reactorCore,
            TiCADModel model,
            TcPDMAccessor pdmAccessor,
            TiPDMManager pdmManager)
            : base(reactorCore, model, pdmAccessor)
        {
            PDMManager = pdmManager;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Explicit interface implementation, so Execute can be called only through a
        /// TiDesignCadTask reference.
        /// </summary>
        void TiDesignCadTask.Execute(TiTask task)
        {
            // The same challenge is used for the check and for fetching the server response, so
            // the two can be matched later.
            var challenge = TcLicenseUtil.GenerateChallenge(32);

            TeFeatureId idSmc = TeFeatureId.IdentifySheetMetalComponents;
            TcLicensingCheckResult checkResult = TcLicenseUtil.CheckLicense(challenge, idSmc);
            if (!checkResult.Status)
            {
                // For an error code of 7 with text "Denied", this gives '7':'Denied'.
                var executionResult = string.Format("'{0}':'{1}'",
                    checkResult.ErrorCode, checkResult.ErrorText);

                // Each inner result is formatted the same way and joined with no separator; with
                // no inner results the string is empty.
                string innerMessages = string.Concat(
                    checkResult.ErrorMessages
                        .Select((licensingServerCheckResult) => string.Format(
                            "'{0}':'{1}'",
                            licensingServerCheckResult.ErrorCode, licensingServerCheckResult.ErrorText)));

                // The inner messages are appended only when there are any.
                string message = String.IsNullOrEmpty(innerMessages)
                    ? executionResult
                    : executionResult + "\\r\\n" + innerMessages;

                TcMessageUtility.ReportStatus(23395100, TeMessageType.Error, message);
                TcMessageUtility.LogMessageInEnglish(23395100, TeLoggingLevel.Error, message);
                // Reopening before returning leaves the model flag and the CAD part unchanged.
                task.MarkStatusAsReopened();
                return;
            }

            // Status is always true here, since a failed check returned above.
            var serverResponse = TcLicenseUtil.GetLicenseCheckResponse(challenge, idSmc, checkResult.Status);
            bool isResponseValid = TcLicenseUtil.IsResponseValid(serverResponse, checkResult.Response);
            if (!isResponseValid)
            {
                TcMessageUtility.ReportStatus(23390023, TeMessageType.Error);
                TcMessageUtility.LogMessageInEnglish(23390023, TeLoggingLevel.Error);
                task.MarkStatusAsReopened();
                return;
            }

            // The result of initialization is not checked; the flag is set and the commit runs
            // either way.
            InitializeDesignNodeData();
            Model.IdentifySheetmetalComponents = true;
            CommitCadPart();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Reference to the PDM Manager
        /// </summary>
        [UsedImplicitly]
        private TiPDMManager PDMManager
        {
            get;
            set;
        }

        #endregion
    }
}
