/*
 * Applies the material and thickness carried in the task's additional parameter to the designed
 * part, under a write lock. When no designed part exists, the task does nothing.
 */
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.TaskFramework;
using System.ComponentModel.Composition;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.Common.Infrastructure;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
	[TcTaskTypeIdentification("Update_Material_Thickenss_Task")]
	internal sealed class TcUpdateMaterialThickenssExecutor : TcCadTaskExecutorBase, TiDesignCadTask
	{
		[ImportingConstructor]
		public TcUpdateMaterialThickenssExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor, TiPDMManager pdmManager) :
			base(reactorCore, model, pdmAccessor)
		{
			PDMManager = pdmManager;
		}

		[UsedImplicitly]
		private TiPDMManager PDMManager { get; set; }

		void TiDesignCadTask.Execute(TiTask task)
		{
			var designPart = PDMAccessor.GetPDMObject<TcDesignedPart>();
			if (designPart != null)
			{
				PDMAccessor.GetWriteLock(designPart);
				var thicknessParam = task.AdditionalParam as TcMaterialThickenssParam;
				// The empty string and the zero sit where other callers pass the raw material name
				// and id; the lock taken above is released right after this update.
				designPart.Update(thicknessParam.Material, string.Empty, 0, thicknessParam.Thickness);
				PDMAccessor.ReleaseNode<TcDesignedPart>();
			}
		}
	}
}
