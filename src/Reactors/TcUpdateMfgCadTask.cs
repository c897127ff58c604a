/*
 * Rebuilds the manufacturing CAD part for sheet-metal parts found through the PDM manager and
 * accessor. A deleted component has its problems removed and its CAD part deleted before the
 * rebuild. After an update with a manufacturing part present, the part is unfolded, tool types are
 * assigned, validity and problems are recorded, and the part is committed. Otherwise the CAD part
 * is committed directly through the accessor.
 */
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using System.ComponentModel.Composition;
using System.Linq;
using Valdano.DradaRio.Common.Infrastructure;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
	[TcTaskTypeIdentification("CAD_UPDATE_TASK")]
	[UsedImplicitly]
	internal sealed class TcUpdateMfgCadTask : TcCadTaskExecutorBase, TiMfgCadTask
	{
		[ImportingConstructor]
		public TcUpdateMfgCadTask(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, TiPDMManager pdmManager) :
			base(reactorCore, model, pdmAccessor)
		{
			PDMManager = pdmManager;
		}

		[UsedImplicitly]
		private TiPDMManager PDMManager { get; set; }

		public void Execute(TiTask task)
		{
			var docComp = TcCADHelper.GetPartComponent(PDMManager, PDMAccessor);
			// This return happens before the try, so the node is not released here.
			if (docComp == null || !docComp.ModelerPart.IsSheetMetalPart)
				return;
			try
			{
				InitializeMfgNodeData();
				if (CadPart != null && CadPart.Component.SpaceClaimComponent.Component.IsDeleted)
				{
					RemoveAllProblemsForCadPart(NodeInfo, CadPart);
					CadPart.Delete();
				}
				var updated = BuildCadPart(PDMManager, MfgPart, true);
				if ((MfgPart != null) && updated)
				{
					var trackerRepo = TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>();
					// Tracking stays off for the root part during commit; the finally block turns
					// it back on even if a step throws.
					trackerRepo.Deactivate(ReactorCore.DataScope.RootPartUri);
					try
					{
					if (CadPart != null)
					{
						updated = UnfoldPart(PDMManager);
						// Short-circuit skips tool assignment when unfolding fails, so IsValid
						// becomes false.
						updated = updated && ExecuteToolTypeAssignment(isValidateUnfold: true);
						CadPart.IsValid = updated;
						UpdateProblemStatus();
					}
					AddValidationProblem();
					CommitCadPart();
					Model.RenderCustomObject = true;
					}
					finally
					{
					trackerRepo.Activate(ReactorCore.DataScope.RootPartUri);
					}
				}
				else
				{
					if (MfgPart != null && updated)
					{
						RemoveAllProblemsForCadPart(NodeInfo, CadPart);
					}
					// Commits to the first output URI, or the default value when the list is
					// empty.
					PDMAccessor.CommitData<TcCADPart>(CadPart, ReactorCore.ReactorInfo.OutputUriList.FirstOrDefault(), ReactorCore.TaskToken);
				}
			}
			finally
			{
				// Runs on success and on exceptions.
				PDMAccessor.ReleaseNode<TcCADPart>();
			}
		}
	}
}
