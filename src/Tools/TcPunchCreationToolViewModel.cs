/*
 * Turns a selected punch tool into a generated form profile and chooses how its 2D template is
 * added. A caller passes the tool in through SetPunchToolInfo and then calls
 * CreateFormProfileData. That method takes profile data from the form parameters matched to the
 * tool ID, or from the tool info alone, and stores the generated result in PunchProfile.
 * GetTemplateCreationOption then combines the operation flags with that stored profile.
 */
using System.Linq;

using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.SpaceClaimInfra.BaseFramework.ViewManagement;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SpaceClaimInfra.ViewModel.ViewModels;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;

using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Tools
{
	public class TcPunchCreationToolViewModel : TcBaseViewModel, TiHasRotationAngle, TiHasNotchCreationOption
	{
		/// <summary>
		/// Set only through SetPunchToolInfo; CreateFormProfileData dereferences it, so it must be
		/// set first.
		/// </summary>
		private TcPunchToolInfo mPunchToolInfo;

		public double RotationAngle { get; set; }

		public TcPunchToolInfo PunchToolInfo
		{
			get
			{
				return mPunchToolInfo;
			}
		}

		public TsFormProfile PunchProfile { get; set; }

		public bool EnableUnionOperationOption { get; set; }

		public bool EnableIntersectionOperationOption { get; set; }

		public bool EnableComplementOperationOption { get; set; }

		public void SetPunchToolInfo(TcPunchToolInfo punchToolInfo)
		{
			mPunchToolInfo = punchToolInfo;
		}

		public void CreateFormProfileData()
		{
			// A null or empty tool ID skips the form-parameter lookup and builds the data straight
			// from the tool info.
			var profileData = !string.IsNullOrEmpty(mPunchToolInfo.ToolId)
													? GetProfileData(mPunchToolInfo.ToolId, mPunchToolInfo) :
														TcPunch3DFormProfileDataProvider.GetPunchToolProfileData(mPunchToolInfo);

			// With no profile text, nothing is generated and PunchProfile keeps whatever value it
			// held before.
			if (!string.IsNullOrEmpty(profileData.Profile))
			{
				var generator = new TcFormToolProfileGenerator(profileData);
				PunchProfile = generator.Generate();
			}
		}

		private TsFormProfileData GetProfileData(string toolId, TcPunchToolInfo toolInfo)
		{
			TsFormProfileData profileData;
			var parameters = TcPunch3DFormHelper.GetMatchingFormParameters(toolId);

			if (parameters.PropertyParameters.Any())
			{
				// The form path needs a non-empty ToolName value and a FilePath parameter; any
				// other matched set falls back to the tool-info data.
				if (!string.IsNullOrEmpty(parameters.GetValue("ToolName")) && parameters.HasParameter("FilePath"))
				{
					var type = TcPunch3DFormHelper.GetFormTypeByToolID(toolId);
					var designFace = TcPunch3DFormHelper.GetSketcherDesignFace();
					var partThickness = GetPartThickness();

					profileData = TcPunch3DFormProfileDataProvider.GetProfileData(type, designFace, parameters, new TcFormShapeParameters(), partThickness, false, Window.ActiveWindow.SceneContext.SectionPlane);
				}
				else
				{
					profileData = TcPunch3DFormProfileDataProvider.GetPunchToolProfileData(toolInfo);
				}
			}
			else
			{
				profileData = TcPunch3DFormProfileDataProvider.GetPunchToolProfileData(toolInfo);
			}

			return profileData;
		}

		private double GetPartThickness()
		{
			// Stays 0.0 when there is no current data session or its scope holds no CAD part.
			var partThickness = 0.0;
			var processPart = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession?.DataScope.GetPDMObject<TcCADPart>();

			if (processPart != null)
			{
				partThickness = processPart.GetThickness().Value;
			}

			return partThickness;
		}

		/// <summary>
		/// Complement wins over intersection, and more than one processing contour forces Normal:
		/// complement on with two contours returns Normal. The union flag alone gives Normal.
		/// PunchProfile must already exist.
		/// </summary>
		public Te2DTemplateCreationOption GetTemplateCreationOption()
		{
			var templateCreationOption = Te2DTemplateCreationOption.Normal;

			if (this.EnableComplementOperationOption)
			{
				templateCreationOption = Te2DTemplateCreationOption.AddToSheetMetalPartWithComplement;
			}
			else if (this.EnableIntersectionOperationOption)
			{
				templateCreationOption = Te2DTemplateCreationOption.AddToSheetMetalPartWithIntersection;
			}

			if (PunchProfile.ProcessingContours.Count() > 1)
			{
				templateCreationOption = Te2DTemplateCreationOption.Normal;
			}

			return templateCreationOption;
		}
	}
}
