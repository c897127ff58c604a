/*
 * Runs the sheet-metal CAD checks for one part node inside a reactor task. It loads the CAD part,
 * designed part and manufacturing part from the PDM accessor into shared properties, then builds
 * and unfolds the part, assigns bend tools, and records each outcome as a problem on the CAD part.
 * InitializeDesignNodeData or InitializeMfgNodeData has to run first, because nearly every other
 * method reads CadPart, and several also read DesignPart, MfgPart or NodeInfo. A non-null MfgPart
 * selects the manufacturing (GAM) path for tool assignment and validation, and a null one selects
 * the design (GAD) path. Most checks follow one pattern: they add a problem when a condition holds
 * and remove or clear the same identifier when it does not, so re-running a check drops a stale
 * problem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface;
using Valdano.DradaRio.CoreComponents.Interface.Geometry;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ToolHandling;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.BoostDesign.Reactors;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.ValdanoTechnologyInfra.BendingTechnology;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.BoostDesign.CADPartBuilder;
using Valdano.DradaRio.BoostDesign.CADValidator;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    internal class TcCadTaskExecutorBase : TcTaskExecutorBase<TcCADPart, TiCADModel>
	{
        /// <summary>
        /// Shared state for every method in this class. The Initialize methods fill it, and
        /// GetCadPartResult replaces CadPart after a rebuild. Problem handlers are created on
        /// demand around whatever CadPart holds at that moment.
        /// </summary>
        internal TcCADPart CadPart { get; set; }
		internal TcDesignedPart DesignPart { get; set; }
		internal TcMfgPart MfgPart { get; set; }
		internal TsNodeInfo NodeInfo { get; set; }

		/// <summary>
		/// Creates the tool-type validation handler once per executor. Both the GAM and GAD
		/// assignment and validation methods below reuse it.
		/// </summary>
		public TcCadTaskExecutorBase(TcReactorCore reactorCore, TiCADModel model, TcPDMAccessor pdmAccessor)
			: base(reactorCore, model, pdmAccessor)
		{
			ToolTypeValidationHandler = new TcHandleToolTypeValidations(reactorCore, pdmAccessor);
		}

		/// <summary>
		/// The bend table is assigned only when the application setting is true. Otherwise the call
		/// does nothing. CadPart.Component must already be loaded.
		/// </summary>
		internal void SetBendTable(string materialName)
		{
			if (TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>("SheetMetal.Design.AssignBendTable"))
				TcComponentRegistry.Instance.GetRegisteredComponent<TiSpaceClaimOptionsUpdater>().SetBendTable(materialName, CadPart.Component);
		}

		/// <summary>
		/// Loads the CAD part, with the node's problem list, and the designed part. It returns true
		/// only when a designed part exists and reports itself valid. A missing node is logged and
		/// yields false. If the exception comes from the designed-part lookup, CadPart and NodeInfo
		/// keep the values already assigned.
		/// </summary>
		internal bool InitializeDesignNodeData()
		{
			var result = false;
			try
			{
				// readPDM is set so the CAD part is read from the PDM. The out nodeInfo feeds
				// RemoveAllProblems and Update2DExportDataTask later.
				CadPart = PDMAccessor.GetPDMObject<TcCADPart>(readPDM: true, nodeInfo: out var nodeInfo);
				NodeInfo = nodeInfo;
				DesignPart = PDMAccessor.GetPDMObject<TcDesignedPart>();
				if (DesignPart != null)
				{
					result = DesignPart.IsValid;
				}

			}
			catch (TcNodeNotFoundException e)
			{
				TcLogger.LogMessage(e, TeLoggingLevel.ERROR);
			}
			return result;
		}

		/// <summary>
		/// Only marks the CAD part invalid and always returns false. No problem object is created
		/// here.
		/// </summary>
		internal bool AddRawMaterialNotAssignedProblem()
		{
            CadPart.IsValid = false;
			return false;
		}

		/// <summary>
		/// Builds a problem with the same identifier and an empty parameter so the accessor can
		/// match and remove the existing entry. It always returns true.
		/// </summary>
		internal bool RemoveMaterialMissingProblem()
		{
			var problem = new TcProblem(new TcTaskTypeIdentification("SheetMetal_MaterialNotAssigned"), new TcStringTaskParam());
			PDMAccessor.RemoveProblemFor(CadPart, problem);
			return true;
		}

		/// <summary>
		/// Forwards to SetBendTable only for a non-empty name on a valid sheet-metal part that
		/// already has a material. The string is passed as SetBendTable's materialName.
		/// </summary>
		internal void SetBendtable(string bendTable)
		{
			if (!string.IsNullOrEmpty(bendTable) && CadPart.IsValidSheetMetalPart() && CadPart.Material != null)
			{
				SetBendTable(bendTable);
			}
		}

		/// <summary>
		/// Unlike the design variant, this returns true whenever no node-not-found exception
		/// occurs, even if MfgPart comes back null. A null MfgPart then puts the later methods on
		/// the design path.
		/// </summary>
		internal bool InitializeMfgNodeData()
		{
			var result = false;

			try
			{
				CadPart = PDMAccessor.GetPDMObject<TcCADPart>(readPDM: true);
                MfgPart = PDMAccessor.GetPDMObject<TcMfgPart>();                           
				result = true;
			}
			catch (TcNodeNotFoundException e)
			{
				TcLogger.LogMessage(e, TeLoggingLevel.ERROR);
			}
			return result;
		}

        
        /// <summary>
        /// Update runs before Commit so the committed data includes the refreshed part. The data
        /// goes to the first output URI of the reactor, or the default value if the list is empty.
        /// The render flag is set afterwards.
        /// </summary>
        internal void UpdateAndCommitCadPart(TcCADPart cadPart)
        {
            cadPart.Update();
            Commit(cadPart, ReactorCore.ReactorInfo.OutputUriList.FirstOrDefault());
            Model.RenderCustomObject = true;
        }

        /// <summary>
        /// Only bends in the Bending work step are checked. The loop stops at the first bend whose
        /// angle check fails and adds a single problem that carries the whole part. If every bend
        /// passes, or there are none, the problem identifier is cleared instead.
        /// </summary>
        internal void ValidateBendAngles(TcCADPart cadPart)
        {
            var valid = true;
            foreach (var bend in cadPart.Bends.Where(b => b.WorkStep == TeWorkStep.Bending))
            {
                valid = bend.SheetMetalBend.CheckForBendAngle();
                if (!valid)
                {
                    var cadData = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(), -1);
                    cadData.PDMTiSerializableValue = cadPart;
                    var problem = new TcProblem(TcCadProblemIdentifiers.BendAngleExceedsPiProblem, cadData);
                    PDMAccessor.AddProblemFor(cadPart, problem);
                    break;
                }
            }

            if (valid)
            {
                PDMAccessor.ClearAllProblemsFor(cadPart, TcCadProblemIdentifiers.BendAngleExceedsPiProblem);
            }
        }


		/// <summary>
		/// The K-factor is taken from the designed part unless that value equals 0.0 within
		/// TcAccuracy's length tolerance. In that case the SpaceClaim part's K-factor is copied to
		/// CadPart and written back to DesignPart. DesignPart is read without a null check, so
		/// design node data must be loaded first.
		/// </summary>
		internal void SetKFactor()
		{
			if (CadPart != null && CadPart.IsValidSheetMetalPart())
			{
				if (TcAccuracy.CompareLengths(DesignPart.KFactor, 0.0) == 0)
				{
					var kFactorByPartComponent = CadPart.Component.SpaceClaimComponent.SpaceClaimPart.KFactor;
					CadPart.KFactor = kFactorByPartComponent;
					// The write lock is taken before UpdateKFactor and released right after, so
					// the designed node stays locked only for this single update.
					PDMAccessor.GetWriteLock(DesignPart);
					DesignPart.UpdateKFactor(kFactorByPartComponent);
					PDMAccessor.ReleaseNode<TcDesignedPart>();
				}
				else
				{
					CadPart.KFactor = DesignPart.KFactor;
				}
			}
		}


		/// <summary>
		/// Commits to the first output URI with the reactor's task token. UpdateAndCommitCadPart
		/// does a similar commit through the base class Commit.
		/// </summary>
		internal void CommitCadPart()
		{
			PDMAccessor.CommitData(CadPart, ReactorCore.ReactorInfo.OutputUriList.FirstOrDefault(), ReactorCore.TaskToken);
		}

		internal TcHandleToolTypeValidations ToolTypeValidationHandler { get; private set; }

		/// <summary>
		/// Picks a problem strategy by result type. A result type without a strategy counts as
		/// success, and otherwise the strategy's own return value decides.
		/// </summary>
		internal bool HandleResults(TsResultInfo resultInfo, object param)
		{
			var problemStrategy = GetProblemHandler(resultInfo.ResultType);
			return problemStrategy == null || problemStrategy.HandleProblem(resultInfo.ResultState, param, resultInfo.SubType);
		}

		/// <summary>
		/// Each alternatives method builds a fresh handler around the current CadPart and data
		/// scope, so it always acts on the part held at the time of the call.
		/// </summary>
		internal void RemoveProblemsForAlternative()
		{
			var alternativesProblemHandler = new TcAlternativesProblemHandler(CadPart, ReactorCore.DataScope, PDMAccessor);
			alternativesProblemHandler.RemoveGenerateAlternativesProblem();
		}

		/// <summary>
		/// Clears the DFM problems through the alternatives handler, then removes the node's own
		/// problems using the NodeInfo captured when the node was loaded.
		/// </summary>
		internal void RemoveAllProblems(TiTaskToken token)
		{
			var alternativesProblemHandler = new TcAlternativesProblemHandler(CadPart, ReactorCore.DataScope, PDMAccessor);
			alternativesProblemHandler.RemoveAllProblemsDFM(token);
			RemoveAllProblemsForCadPart(NodeInfo, CadPart);
		}

		/// <summary>
		/// If the node lists problems, only the non-ignored ones are removed, so problems the user
		/// ignored survive. If the list is null or empty, everything is cleared for the part.
		/// Nothing happens for a null part.
		/// </summary>
		internal void RemoveAllProblemsForCadPart(TsNodeInfo nodeInfo, TcCADPart cadPart)
		{
			if (cadPart != null)
			{
				if (nodeInfo.Problems != null && nodeInfo.Problems.Any())
				{
					var problemsToBeRemoved = nodeInfo.Problems.Where(p => !p.IsIgnored).ToList();
					if (problemsToBeRemoved.Any())
					{
						PDMAccessor.RemoveProblemFor(cadPart, problemsToBeRemoved);
					}
				}
				else
				{
                    PDMAccessor.ClearAllProblemsFor(cadPart);
				}
			}
		}

		internal void UpdateAlternativeProblems(bool isAlternativePresent)
		{
			var alternativesProblemHandler = new TcAlternativesProblemHandler(CadPart, ReactorCore.DataScope, PDMAccessor);
			alternativesProblemHandler.UpdateAlternativeProblems(isAlternativePresent);
		}

		/// <summary>
		/// The validation problem is added when the part is invalid, when it is not a die-bend
		/// part, or when a manufacturing part exists. For example, a valid design part whose bends
		/// are all Alignment fails IsValidDieBendPart and gets the problem. Otherwise the problem
		/// is removed.
		/// </summary>
		internal void AddValidationProblem()
		{
			var partProblemHandler = new TcPartProblemHandler(CadPart, ReactorCore.DataScope, PDMAccessor);
			if (!(CadPart.IsValid && IsValidDieBendPart()) || MfgPart != null)
			{
				partProblemHandler.AddValidationProblem();
			}
			else
			{
				partProblemHandler.RemoveValidationProblem();
			}
		}

		/// <summary>
		/// The unsupported-forms problem is raised only in the design context and only when some
		/// form feature's profile check fails. This method never removes it.
		/// </summary>
		internal void ValidateFormsWithProfile()
		{
			var geometryProblemHandler = new TcGeometryProblemHandler(CadPart, ReactorCore.DataScope, PDMAccessor);
			if (MfgPart == null && CadPart.Forms != null && !AreAllFormProfilesProper(CadPart.Forms.ToList()))
			{
				geometryProblemHandler.CreateProblemForUnSupportedPartGeometry(TeCADPartState.ContainsUnsupportedForms);
			}
		}

		internal void AddRawMaterialAndThicknessMismatchProblem()
		{
			var partProblemHandler = new TcPartProblemHandler(CadPart, ReactorCore.DataScope, PDMAccessor);
			partProblemHandler.AddThicknessMismatchProblem();
		}

		internal void RemoveRawMaterialAndThicknessMismatchProblem()
		{
			var partProblemHandler = new TcPartProblemHandler(CadPart, ReactorCore.DataScope, PDMAccessor);
			partProblemHandler.RemoveRawMaterialAndThicknessMismatchProblem();
		}


		/// <summary>
		/// Tool height problems are refreshed only for valid parts in the design context. Otherwise
		/// nothing is touched.
		/// </summary>
		internal void UpdateInvalidToolHeightProblems()
		{
			if (MfgPart == null && CadPart.IsValid)
			{
				var toolsProblemHandler = new TcToolsProblemHandler(CadPart, ReactorCore.DataScope, PDMAccessor);
				toolsProblemHandler.UpdateInvalidToolHeightProblems();
			}
		}

		/// <summary>
		/// The unfold-strategy check needs matching bend counts (IsCadPartGeometryValid) and an
		/// assigned raw material.
		/// </summary>
		internal void HandleProblemForUnfoldStrategy()
		{
			if (IsCadPartGeometryValid() && (CadPart.RawMaterial != null))
			{
				var toolsProblemHandler = new TcToolsProblemHandler(CadPart, ReactorCore.DataScope, PDMAccessor);
				toolsProblemHandler.HandleProblemForUnfoldStrategy();
			}
		}

		/// <summary>
		/// Only applies to imported parts, meaning they have an original file or import geometry,
		/// with live part geometry. A valid import removes the invalid-geometry warning. An empty
		/// part gets the no-geometry warning only while IsImportGeometryValidated is still false,
		/// so after the first pass it is removed instead. Any other invalid import gets the
		/// invalid-geometry warning.
		/// </summary>
		internal void HandleValidImportPartGeometryTask()
		{
			if (CadPart != null
				&& CadPart.CadPartGeometry != null
				&& !CadPart.CadPartGeometry.IsDeleted())
			{
				if (!string.IsNullOrEmpty(CadPart.OriginalFile) || CadPart.HasImportGeometry)
				{
					var cadDataParam = new TcCADParam(new List<TcPDMObject>(), 0);
					TcProblem problem = new TcProblem(TcCadProblemIdentifiers.InvalidSheetmetalGeometryWarning, cadDataParam);
					if (CadPart.CadPartGeometry.HasValidImportGeometry())
					{
						PDMAccessor.RemoveProblemFor(CadPart, problem);
					}
					else
					{
						if (CadPart.CadPartGeometry.IsEmptyPart())
						{
							problem = new TcProblem(TcCadProblemIdentifiers.NoGeometryWarning, cadDataParam);
							if (CadPart.IsImportGeometryValidated)
							{
								PDMAccessor.RemoveProblemFor(CadPart, problem);
							}
							else
							{
								PDMAccessor.AddProblemFor(CadPart, problem);
							}
						}
						else
						{
							PDMAccessor.AddProblemFor(CadPart, problem);
						}
					}

					// The flag is set after every pass through the import branch. This is what
					// makes the next run remove the no-geometry warning.
					CadPart.IsImportGeometryValidated = true;
					return;
				}
			}

			// Parts without an original file are marked validated here. That covers parts that
			// skipped the import branch because they have no live geometry or no import geometry.
			if (CadPart != null && string.IsNullOrEmpty(CadPart.OriginalFile))
			{
				CadPart.IsImportGeometryValidated = true;
			}
		}


		/// <summary>
		/// Adds the thickness-not-updated problem when isThicknessUpdated is false and removes it
		/// when true. The parameter is empty and is used only to build the problem.
		/// </summary>
		internal void HandleGeometryThicknessUpdateTask(bool isThicknessUpdated)
		{
			var cadDataParam = new TcCADParam(new List<TcPDMObject>(), 0);
			var problem = new TcProblem(TcCadProblemIdentifiers.PartThicknessNotUpdated, cadDataParam);
			if (isThicknessUpdated)
			{
				PDMAccessor.RemoveProblemFor(CadPart, problem);
			}
			else
			{
				PDMAccessor.AddProblemFor(CadPart, problem);
			}
		}

		/// <summary>
		/// Builds a parameter without an object list and applies the export-plane warnings, using
		/// the NodeInfo loaded with the node.
		/// </summary>
		internal void Update2DExportDataTask(TiTask task)
		{
			var cadDataParam = new TcCADParam(null, 0);
			Update2DExportPlaneDataUsedWarning(cadDataParam, CadPart, NodeInfo);
		}

		/// <summary>
		/// Both export warnings already listed on the node are removed first, matched by problem
		/// id. Then at most one is re-added according to the export geometry type. DXF export adds
		/// the 2D plane warning only when the root part has an export plane and the component is
		/// not purely 2D. FAB data export always adds its warning.
		/// </summary>
		internal void Update2DExportPlaneDataUsedWarning(TcTaskParam cadParam, TcCADPart cadPart, TsNodeInfo nodeInfo)
		{
			List<string> problemDisplayNameParams = new List<string>();
			var twoDExportproblem = new TcProblem(TcCadProblemIdentifiers.TwoDExportPlaneDataUsedWarning, problemDisplayNameParams, cadParam);
			var fabDataProblem = new TcProblem(TcCadProblemIdentifiers.FabGeoDataDataUsedWarning, problemDisplayNameParams, cadParam);
			if (nodeInfo.Problems != null && nodeInfo.Problems.Any())
			{
				foreach (var p in nodeInfo.Problems.Where(p => p.ProblemId == twoDExportproblem.ProblemId || p.ProblemId == fabDataProblem.ProblemId))
				{
					PDMAccessor.RemoveProblemFor(cadPart, p);
				}
			}

			if ((cadPart.ExportGeometryType == TeGeoExportGeometryType.DXFExportGeometry))
			{
				// This branch checks the root part from GetRootPart and the CadPart property, not
				// the cadPart argument.
				if (GetRootPart().Has2DExportPlane() && !CadPart.Component.HasOnly2DGeometry)
				{
					PDMAccessor.AddProblemFor(cadPart, twoDExportproblem);
				}
			}
			else if ((cadPart.ExportGeometryType == TeGeoExportGeometryType.FABDataExportGeometry))
			{
				PDMAccessor.AddProblemFor(cadPart, fabDataProblem);
			}
			
		}

		/// <summary>
		/// Add-or-remove version of the 2D export plane warning. It is based only on this part's
		/// component, with the same three conditions as the DXF branch above.
		/// </summary>
		internal void UpdateCuttingGeometryPlaneWarning(TcTaskParam cadParam)
		{
			List<string> problemDisplayNameParams = new List<string>();
			var twoDExportproblem = new TcProblem(TcCadProblemIdentifiers.TwoDExportPlaneDataUsedWarning, problemDisplayNameParams, cadParam);
			if (CadPart.Component.Has2DExportPlane() &&
				CadPart.ExportGeometryType == TeGeoExportGeometryType.DXFExportGeometry
				&& !CadPart.Component.HasOnly2DGeometry)
			{
				PDMAccessor.AddProblemFor(CadPart, twoDExportproblem);
			}
			else
			{
				PDMAccessor.RemoveProblemFor(CadPart, twoDExportproblem);

			}
		}

		/// <summary>
		/// A valid part only signals a change of the alternatives count. An invalid part has its
		/// generate-alternatives problems removed.
		/// </summary>
		internal void HandleSolutionTasks()
		{
			if (CadPart.IsValid)
			{
				ReactorCore.NotifyPropertyChanged("NumberOfAlternativePresent");
			}
			else
			{
				RemoveProblemsForAlternative();
			}
		}

		/// <summary>
		/// With a manufacturing part, tools are auto-assigned in GAM mode, problems go straight to
		/// the CAD part through the callback, and the result is the GAM category validation. On
		/// failure, the action returned by the helper is invoked at once. Without a manufacturing
		/// part, the six tool-type problems are cleared first so GAD assignment starts from a clean
		/// set. The result then ANDs GAD assignment with panel tool setup.
		/// </summary>
		internal bool ExecuteToolTypeAssignment(bool isValidateUnfold = true)
		{
			var features = ValidateCadFeatures();
			var bendToolProvider = TcBendTechnologyProviderFactory.GetBendToolProvider(PDMAccessor);
			if (MfgPart != null)
			{
				var problemHandler = new Action<TcProblem>((problem) =>
				{
					PDMAccessor.AddProblemFor(CadPart, problem);
				});
				AssignToolTypesForGam(bendToolProvider, problemHandler);
				features = ToolTypeValidationHandler.ValidateToolCategoryGam(CadPart, true, bendToolProvider);
				if (!features)
				{
					TcDocumentHelper.DisableTasksOnGamToolSelectionFailedAction()();
				}

			}
			else
			{
				PDMAccessor.ClearAllProblemsFor(
                    CadPart, TcCadProblemIdentifiers.ToolTypeNotAssignedProblem);
				PDMAccessor.ClearAllProblemsFor(
                    CadPart,	TcCadProblemIdentifiers.ToolCategoryNotAssignedProblem);
				PDMAccessor.ClearAllProblemsFor(
                    CadPart, TcCadProblemIdentifiers.ToolCategoryNotAssignedWarningProblem);
				PDMAccessor.ClearAllProblemsFor(
                    CadPart, TcCadProblemIdentifiers.ToolTypeNotAssignedAsWarning);
				PDMAccessor.ClearAllProblemsFor(
                    CadPart, TcCadProblemIdentifiers.InvalidLowerToolTypeProblem);
				PDMAccessor.ClearAllProblemsFor(
                    CadPart, TcCadProblemIdentifiers.InvalidUpperToolTypeProblem);
				var gadAssgnedState = AssignToolTypesInGad(bendToolProvider, isValidateUnfold);

				// Keys outside the Bending work step are the candidates for panel tools.
				// AssignPanelBendingTools then keeps only the Alignment ones.
				var nonPanelBendings = CadPart.PrimaryAndCoupledBends.Keys.Where(key => key.WorkStep != TeWorkStep.Bending);
				var panelSetUpState = true;
				if (nonPanelBendings.Any())
				{
					panelSetUpState = AssignPanelBendingTools(CadPart, bendToolProvider, nonPanelBendings);
				}

				features = gadAssgnedState && panelSetUpState;
			}
			return features;
		}

		/// <summary>
		/// The order matters: the solution state is handled first, then tool heights, and both act
		/// on the current CadPart.
		/// </summary>
		internal void UpdateProblemStatus()
		{
			HandleSolutionTasks();
			UpdateInvalidToolHeightProblems();
		}


		/// <summary>
		/// Result is true unless the helper rejects the part's bend features.
		/// </summary>
		internal bool ValidateCadFeatures()
		{
			var features = true;
			if (!TcCADHelper.IsCadPartFeaturesValid(CadPart.Bends))
			{
				features = false;
			}
			return features;
		}

		/// <summary>
		/// The second argument tells the validator whether a manufacturing part is present.
		/// </summary>
		internal bool ValidateToolTypesGam(TiBendTechnologyProvider bendToolProvider)
		{
			return ToolTypeValidationHandler.ValidateToolCategoryGam(CadPart, MfgPart != null, bendToolProvider);
		}


		internal bool ValidateToolTypesGad(TiBendTechnologyProvider bendToolProvider)
		{
			return ToolTypeValidationHandler.ValidateToolCategoryGad(CadPart, MfgPart != null, bendToolProvider);
		}



		/// <summary>
		/// Builds unfold inputs from the parent document's first modeler part, runs the unfold
		/// builder, and routes each result through the problem strategies with a null parameter.
		/// </summary>
		internal bool UnfoldPart(TiPDMManager pdmManager)
		{
			var inputInfo = InitUnfoldInputs(pdmManager);
			var unfoldResult = TcPartUnfoldBuilder.Build(inputInfo).ToList();
			return GetUnfoldResult(unfoldResult);
		}


		/// <summary>
		/// Same unfold flow as UnfoldPart, but passes the modeler part and validator to the builder
		/// directly rather than through TsUnfoldInputInfo.
		/// </summary>
		internal bool AssignUnfoldedComponent(TiPDMManager pdmManager)
		{
            var modeler = GetModelerPart(pdmManager);
			var cadValidator = new TcCADValidator(CadPart, CadPart.Component);
			List<TcResult<TsResultInfo, TcComponent>> unfoldResult = TcPartUnfoldBuilder.Build(modeler, cadValidator).ToList();
			return GetUnfoldResult(unfoldResult);
		}


		/// <summary>
		/// When buildEmptyCadPart is true, the builder's empty-part build is used. The result
		/// replaces CadPart through GetCadPartResult.
		/// </summary>
		internal bool BuildCadPart(TiPDMManager pdmManager, TcPDMObject pdmObject, bool buildEmptyCadPart = false)
		{
			var inputInfo = InitCADPartInputs(pdmManager, pdmObject);
			var cadPartResult = BuildCadPart(inputInfo, buildEmptyCadPart);
			return GetCadPartResult(cadPartResult);
		}


		/// <summary>
		/// emptyComponent becomes true if any result is a geometry error in the IsEmptyPart state.
		/// That value is independent of the boolean that is returned.
		/// </summary>
		internal bool BuildCadPart(TiPDMManager pdmManager, TcPDMObject pdmObject, out bool emptyComponent)
		{
			var inputInfo = InitCADPartInputs(pdmManager, pdmObject);
			var cadPartResult = BuildCadPart(inputInfo, false);
			emptyComponent = false;

			foreach (var item in cadPartResult.Result.Where(item => item.ResultType == TeCADErrorType.GeometryError && item.ResultState == TeCADPartState.IsEmptyPart))
			{
				emptyComponent = true;
			}
			return GetCadPartResult(cadPartResult);
		}


		/// <summary>
		/// The problem parameter lists CadPart itself. When the import contains failed bends, the
		/// problem is added and the part is marked invalid. Otherwise the problem is removed. The
		/// return value reports whether failed bends were found.
		/// </summary>
		internal bool HandleFailedBendProblem()
		{
			var cadDataParam = new TcCADParam(new List<TcPDMObject>() { CadPart });
			var problem = new TcProblem(TcCadProblemIdentifiers.FailedBendsAsEdges, cadDataParam);
			var result = TcBendIdentifier.IsImportContainsFailedBends(CadPart);
			if (result)
			{
				PDMAccessor.AddProblemFor(CadPart, problem);
                CadPart.IsValid = false;
				return result;
			}
			else
			{
				PDMAccessor.RemoveProblemFor(CadPart, problem);
			}
			return result;
		}

		/// <summary>
		/// Both 2D import problem kinds are cleared and the part is preset invalid. Error data is
		/// preferred over SpaceClaim error infos, and either is used only when
		/// isImportPlaneWithProblems is true. If neither is used, the part goes back to valid and
		/// the result is false. Otherwise the result is true when any entry in either list is Error
		/// or Critical. For example, warning-only error data with an empty error-info list returns
		/// false.
		/// </summary>
		internal bool Handle2DImportProblems(List<Ts2DImportErrorInfo> errorInfos, IEnumerable<TsGeoImportErrorData> errorData, bool isImportPlaneWithProblems)
		{
			PDMAccessor.ClearAllProblemsFor(CadPart, TcCadProblemIdentifiers.TwoDImportErrorsWarning);
			PDMAccessor.ClearAllProblemsFor(CadPart, TcCadProblemIdentifiers.TwoDImportErrors);
			var problemAdded = true;
            CadPart.IsValid = false;
			if (errorData != null
				&& errorData.Any() && isImportPlaneWithProblems)
			{
				Add2DImportProblemsUsingErrorData(errorData);
			}
			else if (errorInfos != null && errorInfos.Any() && isImportPlaneWithProblems)
			{
				Add2DImportProblemsUsingSpaceClaimGeometry(errorInfos);
			}
			else
			{
				problemAdded = false;
				CadPart.IsValid = true;
			}

			if (problemAdded)
			{
				if (!errorData.Any(info => info.IssueCategory.Equals(TeIssueCategory.Error) || info.IssueCategory.Equals(TeIssueCategory.Critical)))
				{
					return errorInfos.Any(info => info.IssueCategory.Equals(TeIssueCategory.Error) || info.IssueCategory.Equals(TeIssueCategory.Critical));
				}
				return true;
			}
			return false;
		}


		/// <summary>
		/// The sequence is materialised once so it is enumerated only once. Nothing happens when it
		/// is empty.
		/// </summary>
		internal void HandleAutoConvertProblems(IEnumerable<TcModelerEntity> errorEntities)
		{
			var errorData = errorEntities.ToList();
			if (errorData.Any())
			{
				AddAutoConvertErrorTask(errorData);
			}
		}

		/// <summary>
		/// Reads the folded SpaceClaim part's datum plane named "2D Import" with an Import_Plane
		/// attribute. A non-empty GEO_IMPORT_FAILED value marks the import as failed. That value is
		/// parsed as an enum name, and Enum.Parse throws if it does not match one. The failure is
		/// then cleared when the helper reports that the problems of this error type and of its
		/// child types are ignored.
		/// </summary>
		internal bool Is2DImportFailed()
		{
			SpaceClaim.Api.V16.Part modelerPart = null;
			var isFailed = false;
			if (CadPart.Component != null && CadPart.Component.ModelerPart != null)
			{
				modelerPart = CadPart.Component.ModelerPart.GetFoldedSpaceClaimPart();
			}
			if (modelerPart != null)
			{
				var datumPlane = modelerPart.DatumPlanes.FirstOrDefault(datum => datum.TextAttributes.ContainsKey("Import_Plane") && datum.Name.Equals("2D Import", StringComparison.InvariantCultureIgnoreCase));
				if (datumPlane != null)
				{
					string originalImportGeoAttribute;
					if (datumPlane.TryGetTextAttribute("GEO_IMPORT_FAILED", out originalImportGeoAttribute) && !string.IsNullOrEmpty(originalImportGeoAttribute))
					{
						var errorTypeInfo = (TeCADErrorSubTypeInfo)Enum.Parse(typeof(TeCADErrorSubTypeInfo), originalImportGeoAttribute);
						isFailed = true;
						if (!string.IsNullOrEmpty(errorTypeInfo.ToString()))
						{
							// Child error types are read from the attribute, and each child's own
							// error types are gathered so all of them can be checked for being
							// ignored.
							var childErrorTypes = Tc2DImportGeometryProblemHelper.GetImportErrorTypes(datumPlane, "GEO_IMPORT_FAILED");
							var errorTypes = new List <TeCADErrorSubTypeInfo>();
							foreach (var type in childErrorTypes)
							{
								errorTypes.AddRange(Tc2DImportGeometryProblemHelper.GetImportErrorTypes(datumPlane, type.ToString()));
							}
							if (Tc2DImportGeometryProblemHelper.AreErrorTypeProblemsIgnored(
								datumPlane, errorTypeInfo.ToString(), errorTypes.Select(s => s.ToString())))
							{
								isFailed = false;
							}
						}
					}
				}
			}
			return isFailed;
		}


		/// <summary>
		/// Works on the GAD document, which is either the active document itself or the GAD
		/// document of an active GAM document. Old import error curves are deleted first so each
		/// run draws only current errors. Export errors are validated only for purely 2D
		/// components, or when the part uses the export plane and the root part has one. The active
		/// datum is set from that plane, or to null if none is returned.
		/// </summary>
		internal void ValidateExportErrors()
		{
			var activeDocument = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;
			if (activeDocument != null)
			{
				var documentRepository = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentRelationsRepository>();
				var gadDocument = documentRepository.IsGADDocument(activeDocument) ? activeDocument : documentRepository.GetGadDocumentForGam(activeDocument);
				if (gadDocument.RootPart != null)
				{
                    var modelerPart = gadDocument.RootPart.GetFoldedSpaceClaimPart();
					if (modelerPart != null)
					{
						modelerPart.DeleteImportErrorCurves();
						if (CadPart.Component.HasOnly2DGeometry || (CadPart.Use2DExportPlaneGeometry && gadDocument.RootPart.Has2DExportPlane()))
						{
							var datum = gadDocument.RootPart.Get2DExportPlane();
							CadPart.ActiveDatum = datum != null ? new TcDatumPlane(new TcSpaceClaimDatumPlane(datum)) : null;
							List<Ts2DImportErrorInfo> errorInfos = modelerPart.ValidateExportErrors(CadPart.Use2DExportPlaneGeometry, CadPart.GetNotchReplacementOptions()).ToList();
							// An empty error-info list is passed, so only the converted error data
							// can raise problems here.
							Handle2DImportProblems(new List<Ts2DImportErrorInfo>(), Tc2DImportErrorElementFactory.Create2DImportErrorData(errorInfos), true);
						}
					}
				}
			}
		}


		/// <summary>
		/// Null error collections on the designed part become empty lists. The result is true if
		/// the import plane failed or if Handle2DImportProblems found Error or Critical entries.
		/// </summary>
		internal bool Has2DImportErrors(TcDesignedPart designedPart)
		{
			var importFailed = Is2DImportFailed();
			var errorInfos = designedPart.ErrorInfos != null ? designedPart.ErrorInfos.ToList() : new List<Ts2DImportErrorInfo>();
			var errorData = designedPart.ErrorData != null ? designedPart.ErrorData.ToList() : new List<TsGeoImportErrorData>();
			var isimportplanewithproblems = IsImportPlaneWithProblems();
			var result = Handle2DImportProblems(errorInfos, errorData, isimportplanewithproblems);
			return importFailed || result;
		}


		/// <summary>
		/// Returns true and records the auto-convert problem whenever the designed part lists any
		/// auto-convert errors.
		/// </summary>
		internal bool HandleAutoConvertErrors(TcDesignedPart designedPart)
		{
			var has2DErrors = false;
			if (designedPart.AutoConvertErrors != null && designedPart.AutoConvertErrors.Any())
			{
				has2DErrors = true;
				HandleAutoConvertProblems(designedPart.AutoConvertErrors);
			}
			return has2DErrors;
		}

		/// <summary>
		/// Returns true when the imported thickness is non-zero and differs exactly from the
		/// current thickness value. For example, imported 2.0 against current 1.5 gives true. A
		/// NullReferenceException while reading the thickness is logged as a warning, and the
		/// method returns false.
		/// </summary>
		internal bool IsImportedPartThicknessMatch()
		{
			try
			{
				if (CadPart != null)
				{
					if (!CadPart.ImportedPartThickness.Equals(0))
					{
						if (!CadPart.GetThickness().Value.Equals(CadPart.ImportedPartThickness))
						{
							return true;
						}
					}
				}
			}
			catch (NullReferenceException)
			{
				TcLogger.LogMessage("Thickness is not yet set on spaceclaim part, hence cad part ", TeLoggingLevel.WARNING);
			}
			return false;

		}

		/// <summary>
		/// The geometry counts as invalid when the part's bend count differs from the sheet-metal
		/// template's bend count. For example, 4 CAD bends against 3 template bends gives false.
		/// Parts without bends, geometry or a sheet-metal template stay valid. An
		/// InvalidCastException is logged as fatal and also gives false.
		/// </summary>
		internal bool IsCadPartGeometryValid()
		{
			var result = true;
			try
			{
                if (CadPart != null && CadPart.Bends != null &&
                    CadPart.CadPartGeometry != null &&
                    CadPart.CadPartGeometry.PartComponent.SpaceClaimComponent.Component.Template.SheetMetal != null
                    && CadPart.Bends.Count() !=
                    CadPart.CadPartGeometry.PartComponent.SpaceClaimComponent.Component.Template.SheetMetal.Bends.Count)
                {

                    result = false;
                }
            }
			catch (InvalidCastException e)
			{
				TcLogger.LogMessage(e, TeLoggingLevel.FATAL);
				result = false;
			}
			return result;
		}


		/// <summary>
		/// Only sheet-part geometry exceptions become problems, and only the first of their result
		/// infos is used. Any other geometry exception is just logged as fatal.
		/// </summary>
		internal void HandleGeometryException(TcGeometryException geometryException)
		{
			var exception = geometryException as TcSheetPartGeometryException;
			if (exception != null)
			{
				if (TcCADPartBuilderHelper.GetExceptionResultInfos(exception).Any())
				{
					var resultInfo = TcCADPartBuilderHelper.GetExceptionResultInfos(exception).FirstOrDefault();
					var errorHandler = new TcGeometryProblemHandler(CadPart, ReactorCore.DataScope, PDMAccessor);
					errorHandler.HandleProblem(resultInfo.ResultState, resultInfo.SubType, default(TeCADErrorSubTypeInfo));
				}
			}
			else
			{
				TcLogger.LogMessage(geometryException, TeLoggingLevel.FATAL);
			}
		}

		/// <summary>
		/// Alignment bends get "None" as both upper and lower tool type. The part is then updated
		/// and checked for corruption unless the AutoValidateOnToolChange setting exists and is
		/// false. A missing setting counts as enabled. The method always returns true, including
		/// for a null part.
		/// </summary>
		internal bool AssignPanelBendingTools(TcCADPart cadPart, TiBendTechnologyProvider bendToolProvider, IEnumerable<TcCADBendFeature> bendFeatures)
		{
			if (cadPart != null)
			{
				var panelBends = bendFeatures.Where(bf => bf.WorkStep == TeWorkStep.Alignment).ToList();
				if (panelBends.Any())
				{
					TcToolTypeSetter.AssignBendToolTypes(
						new TcCADToolTypesTaskParam(new List<TcPDMObject>(), 0, panelBends, "None",
						"None"), cadPart, false, bendToolProvider);
				}

				cadPart.Update();
				bool autoValidateIsEnabled;
				if (!TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue(
					"SheetMetal.Design.AutoValidateOnToolChange", out autoValidateIsEnabled))
				{
					autoValidateIsEnabled = true;
				}
				if (autoValidateIsEnabled)
				{
					cadPart.CheckIfPartCorrupted();
				}
			}
			return true;
		}

        /// <summary>
        /// The assembly problem is always cleared first. It is re-added only for a live,
        /// non-exploded assembly component that has no assembly aspect on the designed part. In
        /// that case all other problems are removed before it is added, and the validation problem
        /// follows.
        /// </summary>
        internal void UpdateAssemblyTask()
        {
            TcAssemblyAspect thinSheetAssemblies = null;
            if (DesignPart != null)
            {
                thinSheetAssemblies = DesignPart.AssemblyAspect;
            }
            var cadDataParam = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(), -1) { PDMTiSerializableValue = CadPart };
            PDMAccessor.ClearAllProblemsFor(CadPart, TcCadProblemIdentifiers.PartIsAnAssemblyProblem);
            if (CadPart != null && CadPart.Component != null && !CadPart.Component.IsDeleted && CadPart.Component.IsAssembly && !ReactorCore.DataScope.RootPartUri.IsDocumentExploded() && thinSheetAssemblies == null)
            {
                RemoveAllProblems(ReactorCore.TaskToken);
                PDMAccessor.AddProblemFor(CadPart, new TcProblem(TcCadProblemIdentifiers.PartIsAnAssemblyProblem, new List<string>(), cadDataParam));
                AddValidationProblem();
            }
        }


        /// <summary>
        /// Resolves the BoostDesign data session for the current session's root part URI and
        /// returns its root part as a modeler part. The result is null when there is no current
        /// session or the cast fails.
        /// </summary>
        internal TcModelerPart GetRootPart()
        {
            var ds = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
            if (ds != null)
            {
                var scope = ds.DataScope;
                return TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().GetDataSession(scope.RootPartUri, TeTechnologyContext.BoostDesign).InteractionResourceManager.RootPartProvider.RootPart as TcModelerPart;
            }
            return null;
        }

		/// <summary>
		/// Error and Critical map to Critical. Every other category, including Info and Warning,
		/// maps to Warning.
		/// </summary>
		private static TePriority GetTaskPriority(TeIssueCategory teIssueCategory)
		{
			switch(teIssueCategory)
			{
				case TeIssueCategory.Error:
				case TeIssueCategory.Critical:
					return TePriority.Critical;
				case TeIssueCategory.Info:
				case TeIssueCategory.Warning:
					return TePriority.Warning;
				default:
					return TePriority.Warning;
			}
		}

		/// <summary>
		/// The localized issue name is the only display parameter. The priority is flagged as
		/// user-set so the mapped value is kept.
		/// </summary>
		private static TcProblemViewCustomizer GetImportProblemCustomizer(string displayName, TeIssueCategory taskCategory)
		{
			return new TcProblemViewCustomizer { DisplayNameParams = new List<string> { displayName }, IsTaskPriorityUserSet = true, TaskPriority = GetTaskPriority(taskCategory) };
		}


		private bool AreAllFormProfilesProper(List<TcCADFormFeature> forms)
		{
			return forms.All(fm => fm.SheetMetalForm.IsProperForm());
		}

		/// <summary>
		/// Infos are grouped by issue type, giving one problem per type. Priority and category come
		/// from the first info of each group. For example, two Error infos of type A and one
		/// Warning info of type B yield an A problem under TwoDImportErrors and a B problem under
		/// the warning identifier. The parameter carries the group's trimmed curves, or its marker
		/// points if there are no curves.
		/// </summary>
		private void Add2DImportProblemsUsingSpaceClaimGeometry(IEnumerable<Ts2DImportErrorInfo> errorInfos)
		{
			foreach (var entry in errorInfos.GroupBy(k => k.IssueType).ToList().ToDictionary(entry => entry.Key, entry => entry.AsEnumerable()))
			{
				var problemCustomizer = GetImportProblemCustomizer(entry.Key.ConvertToLocalizedString(), entry.Value.FirstOrDefault().IssueCategory);
				var problemI1D = problemCustomizer.TaskPriority == TePriority.Critical ?
						TcCadProblemIdentifiers.TwoDImportErrors : TcCadProblemIdentifiers.TwoDImportErrorsWarning;
					Tc2DImportErrorsParam twoDParam = null;
					var wireCurves = entry.Value.SelectMany(ei => ei.TrimmedCurves.Select(tc => new TcWireCurve(new TcSpaceClaimWireCurve(tc)))).ToList();
					if (wireCurves.Any())
					{
						twoDParam = new Tc2DImportErrorsParam(wireCurves, entry.Value.FirstOrDefault().IssueCategory, entry.Key);
					}
					else
					{
						twoDParam = new Tc2DImportErrorsParam(entry.Value.SelectMany(ei => ei.MarkerPoints.Select(mp => new TcPosition(mp))).ToList(), entry.Value.FirstOrDefault().IssueCategory, entry.Key);
					}
					var problem = new TcProblem(problemI1D, problemCustomizer, twoDParam);
					PDMAccessor.AddProblemFor(CadPart, problem);
			}
		}

		/// <summary>
		/// Grouped by issue type like the SpaceClaim variant, but the parameter carries the group's
		/// import error elements. It stays null when a group has none.
		/// </summary>
		private void Add2DImportProblemsUsingErrorData(IEnumerable<TsGeoImportErrorData> errorData)
		{
			foreach (var entry in errorData.GroupBy(k => k.IssueType).ToList().ToDictionary(entry => entry.Key, entry => entry.AsEnumerable()))
			{
				var problemCustomizer = GetImportProblemCustomizer(entry.Key.ConvertToLocalizedString(), entry.Value.FirstOrDefault().IssueCategory);
				var problemI1D = problemCustomizer.TaskPriority == TePriority.Critical ?
						TcCadProblemIdentifiers.TwoDImportErrors : TcCadProblemIdentifiers.TwoDImportErrorsWarning;
					Tc2DImportErrorsParam twoDParam = null;
					var importErrorElements = entry.Value.SelectMany(ei => ei.ImportErrorElements).ToList();
					if (importErrorElements.Any())
					{
						twoDParam = new Tc2DImportErrorsParam(importErrorElements, entry.Value.FirstOrDefault().IssueCategory, entry.Key);
					}
					var problem = new TcProblem(problemI1D, problemCustomizer, twoDParam);
					PDMAccessor.AddProblemFor(CadPart, problem);
			}
		}

		/// <summary>
		/// If any entity's SpaceClaim document object has been deleted, the auto-convert problem is
		/// removed instead of added.
		/// </summary>
		private void AddAutoConvertErrorTask(List<TcModelerEntity> errorData)
		{
			if (errorData != null && errorData.Any())
			{
				TcTaskTypeIdentification problemId = TcCadProblemIdentifiers.AutoConvertErrors;
				var tcAutoConvertErrorParam = new TcAutoConvertErrorParam(errorData);
				var problem = new TcProblem(problemId, tcAutoConvertErrorParam);
				if (errorData.Any(ed => ed.SCDocObject.IsDeleted()))
				{
					PDMAccessor.RemoveProblemFor(CadPart, problem);
				}
				else
				{
					PDMAccessor.AddProblemFor(CadPart, problem);
				}
			}
		}

		/// <summary>
		/// Reads the import datum plane's "2D_Import_Errors_Found" attribute. A missing or empty
		/// value gives false. Convert.ToBoolean accepts "True" or "False" in any case and throws
		/// FormatException on other text.
		/// </summary>
		private bool IsImportPlaneWithProblems()
		{
            if (CadPart?.Component != null)
            {
                var datumPlane = Tc2DImportGeometryProblemHelper.GetImportDatumPlane(CadPart.Component.ModelerPart);
                if (datumPlane != null)
                {
                    string hasErrors;
                    datumPlane.TryGetTextAttribute("2D_Import_Errors_Found", out hasErrors);
                    if (!string.IsNullOrEmpty(hasErrors))
                    {
                        return Convert.ToBoolean(hasErrors);
                    }
                }
            }
            return false;
		}

		/// <summary>
		/// Only sheet-part geometry exceptions are caught. They are turned into problems, and the
		/// method returns their result infos paired with the existing CadPart, so the caller keeps
		/// the old part.
		/// </summary>
		private TcResult<List<TsResultInfo>, TcCADPart> BuildCadPart(TsCadPartInputInfo cadPartInputInfo, bool buildEmptyCadPart)
		{
			TcResult<List<TsResultInfo>, TcCADPart> cadPartResult;
			try
			{
				TcCADPartBuilder cadPartBuilder = new TcCADPartBuilder(cadPartInputInfo);
				cadPartResult = buildEmptyCadPart ? cadPartBuilder.BuildEmptyPart() : cadPartBuilder.Build();
			}
			catch (TcSheetPartGeometryException geometryException)
			{
				HandleGeometryException(geometryException);
				return new TcResult<List<TsResultInfo>, TcCADPart>(TcCADPartBuilderHelper.GetExceptionResultInfos(geometryException).ToList(), CadPart);
			}
			return cadPartResult;
		}

		/// <summary>
		/// The Conditional attribute means calls to this method are compiled only in DEBUG builds.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		private void SetAGMOnlyEvent()
		{
			// Returns early for a valid part that lacks a valid unfold. Otherwise, when the debug
			// setting is on, it signals the named event. Any exception from opening or setting the
			// event is swallowed.
			if(CadPart != null && CadPart.IsValid && !CadPart.HasValidUnfold())
			{
				return;
			}

			var appSettings = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
			if (!appSettings.GetValue<bool>("Bend_Debug_OnlyCreateHLBP"))
			{
                return;
			}

			var eventName = appSettings.GetValue<string>("Bend_Debug_BatchConversionSyncObjectName");
			try
			{
				var eventWaitHandle = System.Threading.EventWaitHandle.OpenExisting(eventName);
				eventWaitHandle.Set();
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// The old part is replaced in the PDM by the builder's output before CadPart is switched.
		/// This ordering means results are handled by strategies bound to the new part. The outcome
		/// is the strategy result ANDed with the part's validity. A valid outcome is then rechecked
		/// against the template bend count, and a mismatch reports an error status.
		/// </summary>
		private bool GetCadPartResult(TcResult<List<TsResultInfo>, TcCADPart> cadPartResult)
		{
			bool isResultValid = false;
			// set Cad part result
			if (CadPart != null)
			{
				PDMAccessor.ReplaceData(CadPart, cadPartResult.Output);
				CadPart = cadPartResult.Output;
			}
			else
			{
               CadPart = cadPartResult.Output;
            }

			if (cadPartResult.Output != null)
			{
				isResultValid = HandleResults(cadPartResult.Result, CadPart);
			}
			isResultValid = CadPart.IsValid && isResultValid;
			if (isResultValid)
			{
                isResultValid = IsCadPartGeometryValid();
                if (!isResultValid)
                {
                    TcMessageUtility.ReportStatus(23311082, TeMessageType.Error);
                }
            }
			return isResultValid;	
		}

		/// <summary>
		/// Unfold results are passed with a null parameter, unlike CAD part results, which pass the
		/// part.
		/// </summary>
		private bool GetUnfoldResult(List<TcResult<TsResultInfo, TcComponent>> unfoldResult)
		{
			var result = unfoldResult.Select(rs => rs.Result).ToList();
			return HandleResults(result, null);
		}

		/// <summary>
		/// Tools are assigned only when the AutoAssignRadii setting is true. Otherwise the result
		/// is true with nothing assigned. Geometry exceptions become problems and give false.
		/// </summary>
		private bool AssignToolTypesForGam(TiBendTechnologyProvider bendToolProvider, Action<TcProblem> addProblem)
		{
			var assigned = true;
			try
			{
				if (TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>(
					"Bend.Solution.AutoAssignRadii"))
				{
					assigned = ToolTypeValidationHandler.AssignToolTypesForGam(CadPart, bendToolProvider, MfgPart != null, addProblem);
				}
			}
			catch (TcGeometryException geometryException)
			{
				HandleGeometryException(geometryException);
				assigned = false;
			}
			return assigned;
		}

		/// <summary>
		/// Runs only when at least one bend is in the Bending work step. For each invalid bend
		/// feature, a Warning state adds a tool-type problem and an Error state only reports and
		/// logs a message, separately for the upper and lower tool. The assignment table is then
		/// refreshed. An improper unfold gives false and raises the unfold problem, while a proper
		/// one clears FoldUnfoldProblem.
		/// </summary>
		private bool AssignToolTypesInGad(TiBendTechnologyProvider bendToolProvider, bool isValidateUnfold)
		{
			var assigned = true;
			try
			{
				// For primary bends
				if (CadPart.PrimaryAndCoupledBends.Keys.Any(key => key.WorkStep == TeWorkStep.Bending))
				{
					var tempToolTypeState = ToolTypeValidationHandler.AssignToolTypesGad(CadPart, bendToolProvider, isValidateUnfold);
					if (tempToolTypeState.InvalidCADBendFeatures != null && tempToolTypeState.InvalidCADBendFeatures.Any())
					{
						foreach (var assignedToolTypeData in tempToolTypeState.InvalidCADBendFeatures)
						{
							TcCADBendFeature invalidCADBendFeature = assignedToolTypeData.InvalidCADBendFeature;
							var upperToolTypeName = assignedToolTypeData.UpperToolTypName;
							var lowerToolTypeName = assignedToolTypeData.LowerToolTypName;

							switch (assignedToolTypeData.UpperToolErrorState)
							{
								case TeToolTypeErrorState.Warning:
									AddWarningProblemForUpperTool(invalidCADBendFeature, upperToolTypeName, bendToolProvider);
									break;
								case TeToolTypeErrorState.Error:
									DisplayUpperToolErrorMessage(invalidCADBendFeature, upperToolTypeName);
									break;
							} 
							switch (assignedToolTypeData.LowerToolErrorState)
							{
								case TeToolTypeErrorState.Warning:
									AddWarningProblemForLowerTool(invalidCADBendFeature, lowerToolTypeName, bendToolProvider);
									break;
								case TeToolTypeErrorState.Error:
									DisplayLowerToolErrorMessage(invalidCADBendFeature, lowerToolTypeName);
									break;		
							}
						}
						assigned = tempToolTypeState.BendAllowanceAssignmentResult;
					}

					assigned = ToolTypeValidationHandler.ValidateToolCategoryGad(CadPart, false, bendToolProvider);
					
					TcBendToolAssignmentTableHelper.UpdateToolAssignmentTable(CadPart);
					if (!tempToolTypeState.IsUnfoldProper)
					{
						assigned = false;
						if (CadPart.PrimaryAndCoupledBends.Keys.Any(key => key.WorkStep == TeWorkStep.Bending))
						{
							// below method will handle the Unfold problem throw log on log pane.
							AddUnfoldProblem(tempToolTypeState.CadPartUnfoldState);
						}
					}
					else
					{
						PDMAccessor.ClearAllProblemsFor(
							CadPart, TcCadProblemIdentifiers.FoldUnfoldProblem);
					}
				}
			}
			catch (TcGeometryException geometryException)
			{
				HandleGeometryException(geometryException);
				assigned = false;
			}
			return assigned;
		}

		/// <summary>
		/// The unfold problem goes through the CAD error strategy, and only for parts that have
		/// bends.
		/// </summary>
		private void AddUnfoldProblem(TeCADPartState partUnfoldState)
		{
			if (CadPart.Bends.Any())
			{
				var problemHandler = GetProblemHandler(TeCADErrorType.CADError);
				problemHandler.HandleProblem(partUnfoldState, null, default(TeCADErrorSubTypeInfo));
			}
		}

		private void AddWarningProblemForUpperTool(TcCADBendFeature invalidCadBendFeature, string upperToolTypeName, TiBendTechnologyProvider bendToolProvider)
		{
			var problemId = TcCadProblemIdentifiers.InvalidUpperToolTypeProblem;
			var toolTypeName = upperToolTypeName;
			AddWarningProblemForTooltype(invalidCadBendFeature, bendToolProvider, problemId, toolTypeName);
		}

		private void AddWarningProblemForLowerTool(TcCADBendFeature invalidCadBendFeature, string lowerToolTypeName, TiBendTechnologyProvider bendToolProvider)
		{
			var problemId = TcCadProblemIdentifiers.InvalidLowerToolTypeProblem;
			var toolTypeName = lowerToolTypeName;
			AddWarningProblemForTooltype(invalidCadBendFeature, bendToolProvider, problemId, toolTypeName);
		}

		/// <summary>
		/// The problem stores the bend's index in the part and carries the bend's current upper and
		/// lower tool types plus the provider's tool list filter. Its display text uses the tool
		/// name and the bend index shown to the user.
		/// </summary>
		private void AddWarningProblemForTooltype(TcCADBendFeature invalidCadBendFeature, TiBendTechnologyProvider bendToolProvider, TcTaskTypeIdentification problemId, string toolTypeName)
		{
			int featureIndex = CadPart.GetCADBendFeatureIndex(invalidCadBendFeature);
			var bendIndex = FeatureIndexToDisplay(invalidCadBendFeature);
			var taskParam = new TcCADToolTypesTaskParam(new List<TcPDMObject>(), featureIndex, new List<TcCADBendFeature>() { invalidCadBendFeature }, invalidCadBendFeature.UpperToolType, invalidCadBendFeature.LowerToolType) { ToolListFilterName = bendToolProvider.ToolListFilterName };
			var problem = new TcProblem(problemId, new List<string>() { toolTypeName, bendIndex }, taskParam);
			PDMAccessor.AddProblemFor(CadPart, problem);
		}

		/// <summary>
		/// The same message id and arguments go to the status display and to the English log, so
		/// both show the same text.
		/// </summary>
		private void DisplayUpperToolErrorMessage(TcCADBendFeature invalidCadBendFeature, string upperrToolTypeName)
		{
			TcMessageUtility.ReportStatus(23311112, TeMessageType.Warning,
				upperrToolTypeName, FeatureIndexToDisplay(invalidCadBendFeature));
			TcMessageUtility.LogMessageInEnglish(23311112, TeLoggingLevel.WARNING,
				upperrToolTypeName, FeatureIndexToDisplay(invalidCadBendFeature));
		}

		private void DisplayLowerToolErrorMessage(TcCADBendFeature invalidCadBendFeature, string lowerToolTypeName)
		{
			TcMessageUtility.ReportStatus(23311113, TeMessageType.Warning,
				lowerToolTypeName, FeatureIndexToDisplay(invalidCadBendFeature));
			TcMessageUtility.LogMessageInEnglish(23311113, TeLoggingLevel.WARNING,
				lowerToolTypeName, FeatureIndexToDisplay(invalidCadBendFeature));
		}

		/// <summary>
		/// Returns the bend index as text, as shown in the tool assignment table, rather than the
		/// internal feature index.
		/// </summary>
		private string FeatureIndexToDisplay(TcCADBendFeature invalidCadBendFeature)
		{
			return TcBendToolAssignmentTableHelper.GetBendIndex(CadPart, invalidCadBendFeature);
		}


		/// <summary>
		/// For a GAM document, the first component of the root part is used. For any other
		/// document, the active component helper chooses among the root part's components. The
		/// order data session is looked up by the order id of the node's order info.
		/// </summary>
		private TsCadPartInputInfo InitCADPartInputs(TiPDMManager pdmManager, TcPDMObject pdmObject)
		{
			TiDocument Document = TcCADHelper.GetParentDocument(pdmManager, pdmObject);
            var designPartComponent = (Document?.RootPart != null)
					? (TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().IsGamDocument(Document)
					? Document.RootPart.Components.FirstOrDefault()
					: TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent(Document.RootPart.Components))
					: null;
			var mfgOrderInfo = PDMAccessor.GetPDMObject<TcOrderInfo>();
			var datasession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().GetDataSession(mfgOrderInfo.OrderId, TeTechnologyContext.OrderDataManagement);
			return new TsCadPartInputInfo
			{
				CadPart = CadPart,
				DesignPart = DesignPart,
				PartComponent = designPartComponent,
				ModelerPart = Document.RootPart,
				MfgPart = MfgPart,
				OrderDataSession = datasession,
			};
		}

		private TsUnfoldInputInfo InitUnfoldInputs(TiPDMManager pdmManager)
		{
			TcModelerPart modelerPart = GetModelerPart(pdmManager);
			var cadValidator = new TcCADValidator(CadPart, CadPart.Component);
            return new TsUnfoldInputInfo
            {
                CadPart = CadPart,
                ModelerPart = modelerPart,
                CADValidator = cadValidator
            };
		}

		/// <summary>
		/// The parent document's first component supplies the modeler part. The result is null when
		/// the document has no components.
		/// </summary>
		private TcModelerPart GetModelerPart(TiPDMManager pdmManager)
		{
			TiDocument Document = TcCADHelper.GetParentDocument(pdmManager, PDMAccessor);
			return Document.Components.Any() ? Document.Components.FirstOrDefault().ModelerPart : null;
		}

		/// <summary>
		/// A new factory is created on each call and bound to the current CadPart, so handlers
		/// always act on the part held at call time.
		/// </summary>
		private TiProblemStrategy GetProblemHandler(TeCADErrorType problemType)
		{
			TcProblemHandlerFactory problemHandlerFactory = new TcProblemHandlerFactory(CadPart, ReactorCore.DataScope, PDMAccessor);
			return problemHandlerFactory.GetProblemHandler(problemType);
		}

		/// <summary>
		/// A null result list gives false. Every result is handled even after one fails, so all
		/// problems are recorded, and any single failure makes the whole result false.
		/// </summary>
		private bool HandleResults(IEnumerable<TsResultInfo> cadPartResult, object param)
		{
			if (cadPartResult == null)
			{
				return false;
			}
			var isValid = true;
			foreach (var resultInfo in cadPartResult)
			{
				if (!HandleResults(resultInfo, param))
				{
					isValid = false;
				}
			}
			return isValid;
		}

        /// <summary>
        /// Parts with no bends count as valid. Otherwise at least one bend must be in the Bending
        /// work step. For example, a part whose bends are all Alignment gives false.
        /// </summary>
        private bool IsValidDieBendPart()
        {
            var isValid = true;
            if (CadPart != null &&
                (CadPart.PrimaryAndCoupledBends != null) &&
                CadPart.PrimaryAndCoupledBends.Any())
            {
                isValid = CadPart.PrimaryAndCoupledBends.Keys.Any(key => key.WorkStep == TeWorkStep.Bending);
            }
            return isValid;
        }
                
    }
}
