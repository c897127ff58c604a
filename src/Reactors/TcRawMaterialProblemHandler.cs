/*
 * Turns a CAD part state into material and thickness problems on the part. HandleProblem calls
 * HandleMaterialAssignment and then HandleThicknessAssignment with the same state, and returns
 * true only when both do. Both calls always run, so each updates its problems even when the other
 * reports invalid. Material handling picks a problem identifier and status for each state and
 * hands them to the base class's UpdateProblem. Thickness handling builds a thickness assignment
 * parameter from the material name and an application setting, then clears problems, updates them,
 * or passes the two geometry states to HandleGeometryThicknessUpdateTask.
 */
namespace Valdano.DradaRio.BoostDesign.Reactors
{
    using System;
    using System.Collections.Generic;
    using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
    using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
    using Valdano.DradaRio.AppFW.BaseFramework.Units;
    using Valdano.DradaRio.BoostDesign.Tasks;
    using Valdano.DradaRio.CADInfrastructure;
    using Valdano.DradaRio.CoreComponents.Interface.DataScope;
    using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
    using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
    using Valdano.DradaRio.CoreComponents.TaskFramework;
    using Valdano.DradaRio.CoreComponents.TaskFramework.SolutionTasks;
    using Valdano.DradaRio.DesignInfrastructure;
    using Valdano.DradaRio.ProcessDataModel;
    using Valdano.DradaRio.SpaceClaimInfra.UIFramework.SdkExtensions.Components;
    using Valdano.DradaRio.SystemFW;
    using Valdano.DradaRio.SystemFW.Units;
    using Valdano.DradaRio.TaskFramework;
    using Valdano.DradaRio.ValdanoTechInfraInterface;
    using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

    /// <summary>
    /// CAD raw material problem handler class.
    /// </summary>
    public class TcRawMaterialProblemHandler : TcCADProblemHandlerBase, TiProblemStrategy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcRawMaterialProblemHandler" /> class.
        /// </summary>
        /// <param name="cadPart">CAD part object.</param>
        /// <param name="dataScope">Data scope object.</param>
        /// <param name="pdmAccessor">Pdm accessor.</param>
        public TcRawMaterialProblemHandler(TcCADPart cadPart, TiDataScope dataScope, TcPDMAccessor pdmAccessor) : base(cadPart, dataScope, pdmAccessor)
        {
        }

        /// <summary>
        /// Method to add or remove material assignment problems for different material problems
        /// based on different states of the current material.
        /// </summary>
        /// <param name="rawMaterialproblemType">Material State.</param>
        /// <param name="subTypeInfo">Cad Error Subtype Info.</param>
        /// <returns>Updated material state.</returns>
        public bool HandleMaterialAssignment(TeCADPartState rawMaterialproblemType, TeCADErrorSubTypeInfo subTypeInfo)
        {
            // States the switch does not list, such as THICKNESS_NOT_ASSIGNED, leave this false.
            bool isValid = false;

            TcCADTiSerializableParam<TcCADPart> taskParam = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(), 0) { PDMTiSerializableValue = this.CADPart };

            // A null identifier and Disabled status are passed to UpdateProblem unchanged for
            // every state that sets neither.
            TcTaskTypeIdentification problemID = null;
            TeProblemStatus problemStatus = TeProblemStatus.Disabled;

            switch (rawMaterialproblemType)
            {
                case TeCADPartState.MATERIAL_NOT_EXISTING:
                    problemID = TcCadProblemIdentifiers.MaterialNotAssignedProblem;
                    problemStatus = TeProblemStatus.NonConfigurable;
                    break;

                // Same identifier and status as MATERIAL_NOT_EXISTING, but this state reports the
                // material as valid.
                case TeCADPartState.MATERIAL_EMPTY:
                    problemID = TcCadProblemIdentifiers.MaterialNotAssignedProblem;
                    problemStatus = TeProblemStatus.NonConfigurable;
                    isValid = true;
                    break;

                // Same identifier as the two states above, but it keeps the Disabled status.
                case TeCADPartState.MATERIAL_NULL:
                    problemID = TcCadProblemIdentifiers.MaterialNotAssignedProblem;
                    break;

                case TeCADPartState.MATERIAL_NOT_COMPATIBLE:
                    // Only the non-neutral subtype selects an identifier; any other subtype leaves
                    // it null. The result stays false either way.
                    if (subTypeInfo == TeCADErrorSubTypeInfo.NonNeutralRawMaterialAssignment)
                    {
                        problemID = TcCadProblemIdentifiers.NonNeutralRawMaterialAssignementProblem;
                    }

                    break;

                case TeCADPartState.THICKNESS_MISMATCH_WITH_RAW_MATERIAL:
                    problemID = TcCadProblemIdentifiers.ThicknessMismatchWithRawMaterialProblem;
                    problemStatus = TeProblemStatus.NonConfigurable;
                    break;

                case TeCADPartState.VALID_MATERIAL:
                    // Same identifier as THICKNESS_MISMATCH_WITH_RAW_MATERIAL but with the
                    // Disabled status instead of NonConfigurable, and it returns true.
                    problemID = TcCadProblemIdentifiers.ThicknessMismatchWithRawMaterialProblem;
                    isValid = true;
                    break;

                // These states pick no identifier here; their problem is handled by the thickness
                // path.
                case TeCADPartState.THICKNESS_UPDATE_ERROR_IN_GEOMETRY:
                case TeCADPartState.THICKNESS_UPDATED_SUCCESS:
                    isValid = true;
                    break;

                default:
                    break;
            }

            // Called for every state, including those that left problemID null.
            this.UpdateProblem(problemID, taskParam, problemStatus);

            return isValid;
        }

        /// <summary>
        /// Method to add or remove thickness assignment problems for different situations
        /// based on different states of the current thickness.
        /// </summary>
        /// <param name="rawMaterialproblemType">Material State.</param>
        /// <param name="rawMaterial">Raw Material.</param>
        /// <returns>Updated material state.</returns>
        public bool HandleThicknessAssignment(TeCADPartState rawMaterialproblemType, TcRawMaterial rawMaterial)
        {
            TcTaskTypeIdentification problemID = null;
            TeProblemStatus problemStatus = TeProblemStatus.Disabled;

            // The name comes from the given raw material first, then from the part's own material,
            // and otherwise stays an empty string.
            var materialName = string.Empty;
            if (rawMaterial != null)
            {
                materialName = rawMaterial.Material.Name;
            }
            else if (this.CADPart != null && this.CADPart.Material != null)
            {
                materialName = this.CADPart.Material.Name;
            }

            var applicationSettingsManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();

            var filterThickness = false;
            // The setting's value goes into the task parameter and controls whether thickness
            // choices are filtered by the current unit system.
            applicationSettingsManager.TryGetValue("SheetMetal.Design.FilterThicknessUsingCurrentUnitSystem", out filterThickness);

            // The thickness starts as a zero length.
            var taskParam = new TcThicknessAssignmentTaskParam(new List<TcPDMObject>(), 0, materialName, new TcLength(0.0), filterThickness);

            bool isValid = false;

            switch (rawMaterialproblemType)
            {
                // Both states clear the thickness-not-assigned problem and return true;
                // MATERIAL_EMPTY also sets a material problem in HandleMaterialAssignment.
                case TeCADPartState.THICKNESS_NOT_ASSIGNED:
                case TeCADPartState.MATERIAL_EMPTY:
                    this.PDMAccessor.ClearAllProblemsFor(this.CADPart, TcCadProblemIdentifiers.ThicknessNotAssignedProblem);
                    isValid = true;
                    break;

                case TeCADPartState.THICKNESS_NOT_ASSIGNED_COMPATIBLE:
                    // Clears existing entries before UpdateProblem receives the identifier with
                    // the Disabled status and the material-name parameter; the result is false.
                    this.PDMAccessor.ClearAllProblemsFor(this.CADPart, TcCadProblemIdentifiers.ThicknessNotAssignedProblem);
                    problemID = TcCadProblemIdentifiers.ThicknessNotAssignedProblem;
                    isValid = false;
                    this.UpdateProblem(problemID, taskParam, problemStatus);
                    break;

                // Leaves every thickness problem untouched.
                case TeCADPartState.VALID_MATERIAL:
                    isValid = true;
                    break;

                case TeCADPartState.THICKNESS_UPDATE_ERROR_IN_GEOMETRY:
                    // Adds the part-thickness-not-updated problem.
                    this.HandleGeometryThicknessUpdateTask(rawMaterialproblemType);
                    isValid = true;
                    break;

                case TeCADPartState.THICKNESS_UPDATED_SUCCESS:
                    // Removes the part-thickness-not-updated problem.
                    this.HandleGeometryThicknessUpdateTask(rawMaterialproblemType);
                    isValid = true;
                    break;

                // Unlisted states, such as MATERIAL_NOT_EXISTING or
                // THICKNESS_MISMATCH_WITH_RAW_MATERIAL, return false here.
                default:
                    break;
            }

            return isValid;
        }

        /// <summary>
        /// Method to add or remove problem for different states of the current CAD part.
        /// </summary>
        /// <param name="cadPartState">CAD part state.</param>
        /// <param name="param">Raw material parameter.</param>
        /// <param name="subTypeInfo">Error Sub Type Info.</param>
        /// <returns>Updated state.</returns>
        public bool HandleProblem(TeCADPartState cadPartState, object param, TeCADErrorSubTypeInfo subTypeInfo = TeCADErrorSubTypeInfo.None)
        {
            // Null when param is not a TcRawMaterial; the thickness path then falls back to the
            // part's material name.
            var rawMaterial = param as TcRawMaterial;
            bool isValid = false;

            // Both results are computed before the test, so the thickness path runs even when the
            // material path returns false. For example, VALID_MATERIAL and MATERIAL_EMPTY yield
            // true and true, giving true, while THICKNESS_NOT_ASSIGNED yields false and true,
            // giving false.
            var isMaterialValid = this.HandleMaterialAssignment(cadPartState, subTypeInfo);
            var isThicknessValid = this.HandleThicknessAssignment(cadPartState, rawMaterial);
            if (isMaterialValid && isThicknessValid)
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Method to add or remove geometry thickness update task.
        /// </summary>
        /// <param name="cadPartState">CAD Part State.</param>
        private void HandleGeometryThicknessUpdateTask(TeCADPartState cadPartState)
        {
            // The problem carries an empty object list rather than the CAD part.
            var rawMaterialProblemParam = new TcCADParam(new List<TcPDMObject>(), 0);

            TcProblem problem = new TcProblem(TcCadProblemIdentifiers.PartThicknessNotUpdated, rawMaterialProblemParam);

            // Any other state leaves the problem unchanged.
            if (cadPartState == TeCADPartState.THICKNESS_UPDATE_ERROR_IN_GEOMETRY)
            {
                this.PDMAccessor.AddProblemFor(this.CADPart, problem);
            }
            else if (cadPartState == TeCADPartState.THICKNESS_UPDATED_SUCCESS)
            {
                this.PDMAccessor.RemoveProblemFor(this.CADPart, problem);
            }
        }

        /// <summary>
        /// Method to remove non neutral material assignment problem.
        /// </summary>
        private void RemoveNonNeutralMaterialAssignmentProblem()
        {
            // Builds the same identifier and CAD part parameter that the accessor is asked to
            // remove.
            var componentNameParam = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(), 0) { PDMTiSerializableValue = this.CADPart };

            TcProblem problem = new TcProblem(TcCadProblemIdentifiers.NonNeutralRawMaterialAssignementProblem, componentNameParam);
            this.PDMAccessor.RemoveProblemFor(this.CADPart, problem);
        }
    }
}
