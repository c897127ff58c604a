/*
 * Runs the dissolve-assembly task only after a license check for the BoostDesign feature. A fresh
 * challenge is sent with the check. The model is flagged to dissolve its assembly only when the
 * check passes and the returned response matches the one computed from the same challenge. Any
 * other outcome reports an error to the user, logs it and reopens the task.
 */
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.SystemFW.Licensing;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.TaskFramework;
using System.ComponentModel.Composition;
using System.Linq;
using Valdano.DradaRio.Common.Infrastructure;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
	/// <summary>
	/// Binds this executor to tasks of type "Dissolve_Assembly".
	/// </summary>
	[TcTaskTypeIdentification("Dissolve_Assembly")]
	internal sealed class TcDissolveAssemblyTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask
	{
		/// <summary>
		/// These are the message ids passed to TcMessageUtility on the two failure paths.
		/// </summary>
		private const int ERR_BRINGUS_UNLOCK_CHECK_LICENSE_FAILED_WITH_ERROR = 23395100;
		private const int ERR_DATA_SIGN_WRONG = 23390023;

		[ImportingConstructor]
		public TcDissolveAssemblyTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, TiPDMManager pdmManager) :
			base(reactorCore, model, pdmAccessor)
		{
			PDMManager = pdmManager;
		}

		[UsedImplicitly]
		private TiPDMManager PDMManager { get; set; }

		void TiDesignCadTask.Execute(TiTask task)
		{
			byte[] challenge = TcLicenseUtil.GenerateChallenge(32);
			TeFeatureId featureId = TeFeatureId.PN_FT_ID_BOOSTDESIGN;

			var licenseResult = TcLicenseUtil.CheckLicense(challenge, featureId);

			if (!licenseResult.Status)
			{
				// The top-level code and text come first; per-server messages, each quoted as
				// 'code':'text', are appended only when there are any.
				var errorCodeOutput = $"'{licenseResult.ErrorCode}':'{licenseResult.ErrorText}'";
				var errorMessagesOutput = string.Concat(licenseResult.ErrorMessages.Select(licensingServerCheckResult => $"'{licensingServerCheckResult.ErrorCode}':'{licensingServerCheckResult.ErrorText}'"));
				var errorText = string.IsNullOrEmpty(errorMessagesOutput) ? errorCodeOutput : errorCodeOutput + @"\r\n" + errorMessagesOutput;
				TcMessageUtility.ReportStatus(ERR_BRINGUS_UNLOCK_CHECK_LICENSE_FAILED_WITH_ERROR, Common.Infrastructure.Logging.TeMessageType.eUser, errorText);
				TcMessageUtility.LogMessageInEnglish(ERR_BRINGUS_UNLOCK_CHECK_LICENSE_FAILED_WITH_ERROR, Common.Infrastructure.Logging.TeLoggingLevel.eBasicInformation, errorText);
				task.MarkStatusAsReopened();
			}
			else
			{
				// The same challenge and feature id must be passed here as to CheckLicense, or the
				// expected response cannot match.
				if (!TcLicenseUtil.IsResponseValid(TcLicenseUtil.GetLicenseCheckResponse(challenge, featureId, licenseResult.Status), licenseResult.Response))
				{
					TcMessageUtility.ReportStatus(ERR_DATA_SIGN_WRONG, Common.Infrastructure.Logging.TeMessageType.eUser);
					TcMessageUtility.LogMessageInEnglish(ERR_DATA_SIGN_WRONG, Common.Infrastructure.Logging.TeLoggingLevel.eBasicInformation);
					task.MarkStatusAsReopened();
				}
				else
				{
					// This is the only path that does not reopen the task.
					Model.DissolveAssembly = true;
				}
			}
		}
	}
}
