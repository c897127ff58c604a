/*
 * Validates a CAD part for both design and manufacturing tasks. Each entry point loads its own
 * node data and passes its part to one shared routine. That routine rebuilds the CAD part if it is
 * missing or invalid, resets the K-factor and bend table, unfolds the part and assigns tool types.
 * It then copies raw material data to the designed part, records problems, commits, and handles
 * solution tasks last. Part tracking is paused throughout, and a missing or invalid result reopens
 * the task without a completion notification.
 */
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.Utilities.SpaceClaim.COM;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using System.ComponentModel.Composition;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.Common.Infrastructure;
using System;
using System.Collections.Generic;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using TcDesignedPart = Valdano.DradaRio.TechnologyUtility.TcDesignedPart;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
	[TcTaskTypeIdentification("Create_New_Geometry_Solution")]
	internal sealed class TcValidatePartTaskExecutor : TcCadTaskExecutorBase, TiDesignCadTask, TiMfgCadTask
	{
		[ImportingConstructor]
		public TcValidatePartTaskExecutor(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor,
			TiPDMManager pdmManager) : base(reactorCore, model, pdmAccessor)
		{
			PDMManager = pdmManager;
		}

		[UsedImplicitly]
		private TiPDMManager PDMManager { get; set; }

		void TiDesignCadTask.Execute(TiTask task)
		{
			// Any other parameter type gives null here, and null enables the plane update below.
			var designCadTask = task.AdditionalParam as TcCADParam;
			InitializeDesignNodeData();
			ValidatePart(task, DesignPart);
			var cadPart = PDMAccessor.GetPDMObject<TcCADPart>();
			// The plane is updated unless the parameter is a TcCADParam whose IsUpdate2DPlane is
			// false.
			var is2DPlaneEnable = designCadTask == null || designCadTask.IsUpdate2DPlane;
			if (cadPart != null && is2DPlaneEnable)
			{
				cadPart.ValidateAndUpdate2DExportPlane();
			}
		}

		public void Execute(TiTask task)
		{
			InitializeMfgNodeData();
			ValidatePart(task, MfgPart);
		}

		private void ValidatePart(TiTask task, TcPDMObject pdmObject)
		{
			// The increments of 50, 25, 15 and 10 reach the total of 100 only when every branch
			// runs; skipped branches leave the bar short.
			using (var progressTracker = TcProgressTracker.Create(100, 0,
				CADReactorsRes.CAD_VALIDATION_IN_PROGRESS))
			{
				var trackerRepo = TcComponentRegistry.Instance.GetRegisteredComponent<TcCadPartTrackerRepo>();
				trackerRepo.Deactivate(ReactorCore.DataScope.RootPartUri);
				try
				{
					if (CadPart != null)
					{
						RemoveAllProblemsForCadPart(NodeInfo, CadPart);
					}
					if (pdmObject != null)
					{
						// An existing valid part is kept as it is and starts with valid true;
						// otherwise BuildCadPart rebuilds it, which can also create CadPart.
						var valid = CadPart == null || !CadPart.IsValid
							? BuildCadPart(PDMManager, pdmObject, false)
							: CadPart.IsValid;
						progressTracker.Progress += 50;
						if (CadPart != null && CadPart.Component != null)
						{
							CadPart.RemoveAttributeFromFaces();
							// A zero K-factor on either the CAD part or the designed part triggers
							// SetKFactor.
							if (TcAccuracy.CompareLengths(CadPart.KFactor, 0) == 0 ||
								TcAccuracy.CompareLengths(DesignPart.KFactor, 0) == 0)
							{
								SetKFactor();
							}
							if (CadPart.Material != null)
							{
								SetBendTable(CadPart.Material.Name);
							}

							var has2DImportErrors = Has2DImportErrors(DesignPart);
							// With a failed-bend problem or 2D import errors, the part is not
							// unfolded and IsValid keeps its earlier value.
							if (!HandleFailedBendProblem() && !has2DImportErrors)
							{
								var unfolded = false;
								CadPart.ResetUnfoledPart();
								if (CadPart.HasGeometry && CadPart.IsValidSheetMetalPart())
								{
									unfolded = UnfoldPart(PDMManager);
								}
								progressTracker.Progress += 25;
								// Because of the && chain, tool-type assignment runs only when
								// valid and unfolded are both true.
								valid = valid && unfolded && ExecuteToolTypeAssignment(isValidateUnfold: true);
								CadPart.IsValid = valid;
							}
							// Raw material data is copied only when the material name, the raw
							// material and its thickness are all present, and the write lock is
							// released right after.
							if (CadPart.RawMaterial != null &&
							!string.IsNullOrEmpty(CadPart.MaterialName) &&
							CadPart.RawMaterial.RawMaterialThickness != null)
							{
								PDMAccessor.GetWriteLock(DesignPart);
								DesignPart.Update(CadPart.MaterialName, CadPart.RawMaterial.RawMaterialName,
								CadPart.RawMaterial.RawMaterialId, CadPart.RawMaterial.RawMaterialThickness.Value);
								PDMAccessor.ReleaseNode<TcDesignedPart>();
							}
							HandleAutoConvertErrors(DesignPart);
							CadPart.UpdateRevision();
							UpdateInvalidToolHeightProblems();

							progressTracker.Progress += 15;
						}
						if (CadPart != null && CadPart.Component != null)
						{
							ValidateExportErrors();
						}

						AddValidationProblem();
						ValidateFormsWithProfile();
						HandleValidImportPartGeometryTask();
						HandleProblemForUnfoldStrategy();
						// A null parameter is replaced by a default TcCADParam.
						var designCadParam = task.AdditionalParam ?? new TcCADParam();
						Update2DExportPlaneDataUsedWarning(designCadParam, CadPart, NodeInfo);
						CommitCadPart();

						// solution tasks handling must be done at the end because we need already validated cad data.
						HandleSolutionTasks();
						Model.RenderCustomObject = true;
					}
				}
				finally
				{
					// This runs after exceptions too, so a failed validation still reopens the
					// task, releases the node and resumes tracking.
					if (CadPart == null || !CadPart.IsValid)
					{
						task.TaskInfo.NotifyOnExecutionCompletion = false;
						task.MarkStatusAsReopened();
					}
					PDMAccessor.ReleaseNode<TcCADPart>();
					trackerRepo.Activate(ReactorCore.DataScope.RootPartUri);
				}
				// This is reached only when no exception escapes the try block.
				progressTracker.Progress += 10;
			}
		}
	}

	/// <summary>
	/// Carries the data that describes one design-for-manufacturing problem, with its readouts
	/// keyed by name.
	/// </summary>
	internal struct TsDfMProblemData
	{
		internal TcTaskTypeIdentification ProblemId { get; set; }
		internal List<TiSerializable> AffectedFeatures { get; set; }
		internal string FailureMessage { get; set; }
		internal List<string> DisplayNameParams { get; set; }
		internal Dictionary<string, TsReadOutValueData> Readouts { get; set; }
		internal TcSeparation ClosetSeparation { get; set; }
	}
}
