/*
 * Builds or refreshes a CAD part from an imported component by classifying the component, then
 * building bend and form features, geometry and raw material for it according to that class. Each
 * step appends TsResultInfo entries to one list held by the instance. That list decides the part's
 * validity and is returned together with the part. Public Build and BuildEmptyPart run the whole
 * flow through GetCADPart. The public feature, geometry and raw-material builders append to the
 * same list, so the order of calls on one instance changes what the returned list contains.
 * Geometry exceptions raised while building are turned into result entries, and a fallback
 * geometry is built without a bend graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Extensions;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
    /// <summary>
    /// The results list is created once in the constructor and only ever appended to. Calling Build
    /// more than once on one instance therefore returns a list that still holds the entries of
    /// earlier calls.
    /// </summary>
    public class TcCADPartBuilder
    {
        #region Private properties

        /// <summary>
        /// Shared result log appended to by nearly every step. Build returns this same list,
        /// IsCadPartValid reads it to decide validity, and GetCADPart checks it for a
        /// LibraryMismatch entry before adding the part-state entry.
        /// </summary>
        private List<TsResultInfo> ResultInfo { get; set; }

        /// <summary>
        /// May be null. When it is set, the state is not NoPart and no geometry exception occurred,
        /// this instance is updated in place instead of a new part being created.
        /// </summary>
        private TcCADPart CadPart { get; set; }

        /// <summary>
        /// May be null; most branches that read it check for null first. It supplies material
        /// names, ids, thicknesses, the tool list and the unfold strategy.
        /// </summary>
        private TcDesignedPart DesignPart { get; set; }

        /// <summary>
        /// Read only by PartComponentState and by the flag selection in BuildRawMaterial.
        /// </summary>
        private TcMfgPart ManufacturingPart { get; set; }

        private TcComponent PartComponent { get; set; }

        /// <summary>
        /// Set once in the constructor and used only to decide whether the export geometry type
        /// becomes StepExport.
        /// </summary>
        private TiDataSession OrderDataSession { get; }

        /// <summary>
        /// Separate from PartComponent.ModelerPart; here its Name is used only to look up the
        /// document when checking the assembly structure.
        /// </summary>
        private TcModelerPart ModelerPart { get; set; }

        /// <summary>
        /// The checks run in a fixed order, so the first match wins. A missing component gives
        /// NoPart, and the assembly check comes before any body check. Example: a component with
        /// bodies, no manufacturing part and a valid thickness fails the SolidPart test, so it
        /// falls to the sheet-metal test and gives SheetMetalPart or FeaturelessPart.
        /// </summary>
        private TePartState PartComponentState
        {
            get
            {
                if (this.PartComponent == null)
                {
                    return TePartState.NoPart;
                }

                if (this.PartComponent.IsAssembly)
                {
                    return TePartState.Assembly;
                }

                // All three conditions must hold for SolidPart. A part that has a manufacturing
                // part, or a valid thickness, is classified by its sheet-metal flag instead.
                if (this.PartComponent.SpaceClaimComponent.Component.Template.Bodies.Any() &&
                    this.ManufacturingPart == null &&
                    !this.PartComponent.IsPartThicknessValid)
                {
                    return TePartState.SolidPart;
                }

                if (!this.PartComponent.ModelerPart.IsSheetMetalPart)
                {
                    return TePartState.FeaturelessPart;
                }

                return TePartState.SheetMetalPart;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TcCADPartBuilder"/> class.
        /// </summary>
        /// <param name="inputInforForCadPart">Input information.</param>
        public TcCADPartBuilder(TsCadPartInputInfo inputInforForCadPart)
        {
            // No member of the input is checked here. A null PartComponent later shows up as the
            // NoPart state rather than failing at construction.
            this.PartComponent = inputInforForCadPart.PartComponent;
            this.CadPart = inputInforForCadPart.CadPart;
            this.DesignPart = inputInforForCadPart.DesignPart;
            this.ModelerPart = inputInforForCadPart.ModelerPart;
            this.ResultInfo = new List<TsResultInfo>();
            this.ManufacturingPart = inputInforForCadPart.MfgPart;
            this.OrderDataSession = inputInforForCadPart.OrderDataSession;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds the CAD part features.
        /// </summary>
        /// <returns>Returns the TsCadPartFeatures.</returns>
        public TsCadPartFeatures BuildCADFeatures()
        {
            // Needs a non-null PartComponent. The feature result is recorded before the joggle
            // check, so it stays in the list even when the exception below is thrown.
            var cadPartFeatures = TcCADFeatureBuilder.Build(this.PartComponent.ModelerPart, this.CadPart);
            this.ResultInfo.Add(cadPartFeatures.Result);

            if (cadPartFeatures.Output.CadBendFeatures.Any())
            {
                // Any joggle bend that is not symmetric rejects the whole import. Inside
                // GetCADPart this exception is caught and turned into result entries.
                if (GetAssymettricJoggleBendFeatures(cadPartFeatures.Output.CadBendFeatures).Any())
                {
                    throw new TcSheetPartGeometryException(TeSheetGeometryExceptionType.InvalidImportGeometry);
                }
            }

            return cadPartFeatures.Output;
        }

        /// <summary>
        /// Builds the CAD part geometry.
        /// </summary>
        /// <param name="addPartResult">if set to <c>true</c> [add part result].</param>
        /// <param name="createBendGraph">if set to <c>true</c> [create bend graph].</param>
        /// <returns>Returns the TcCADPartGeometry.</returns>
        public TcCADPartGeometry BuildCADGeometry(bool addPartResult = true, bool createBendGraph = true)
        {
            // GetCADPart's exception handler passes false for createBendGraph. Passing false for
            // addPartResult builds the geometry without recording its result.
            var cadPartGeometry = TcCADGeometryBuilder.Build(this.PartComponent, createBendGraph);

            if (addPartResult)
            {
                this.ResultInfo.Add(cadPartGeometry.Result);
            }

            return cadPartGeometry.Output;
        }

        /// <summary>
        /// Builds the raw material.
        /// </summary>
        /// <param name="cadPartState">CAD part state.</param>
        /// <returns>Returns the Tuple.</returns>
        public Tuple<TcRawMaterial, TcMaterial> BuildRawMaterial(TeCADPartState cadPartState)
        {
            // The first branch takes material only from the design part. The second reuses an
            // existing CAD part's raw material, which requires a non-zero id and a material. The
            // third builds from the design part's raw material, or else from material info.
            // GetCADPart always passes SheetMetalPart, so the first branch is reached only by
            // outside callers.
            TcRawMaterial rawMaterial = null;
            TcMaterial material = null;

            TcRawMaterialBuilder builder = new TcRawMaterialBuilder(new TcMaterialProviderFactory());

            if (cadPartState == TeCADPartState.NeutralMaterialPart)
            {
                if (this.DesignPart != null)
                {
                    rawMaterial = builder.BuildRawMaterial(
                        this.DesignPart.RawMaterialId,
                        this.DesignPart.RawMaterialName,
                        this.DesignPart.Thickness,
                        this.DesignPart.IsNonNeutralMaterialAssigned);

                    // A failed lookup is reported only when the name and thickness form a
                    // non-neutral material; otherwise the null result is returned silently.
                    if (rawMaterial == null &&
                        TcMaterialCreator.IsNonNeutralMaterial(this.DesignPart.RawMaterialName, this.DesignPart.Thickness))
                    {
                        TsResultInfo resultInfo = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.NonNeutralMaterialPart, TeCADErrorSubTypeInfo.InvalidNonNeutralMaterial);
                        this.ResultInfo.Add(resultInfo);
                    }
                }
            }
            else if (this.CadPart != null && this.CadPart.RawMaterial != null && this.CadPart.RawMaterial.RawMaterialId != 0 && this.CadPart.Material != null)
            {
                // CreateRawMaterial returns null after recording a RawMaterialThicknessMismatch.
                // The fallback below then keeps the existing raw material and material, so the
                // part keeps its assignment while the mismatch is still reported.
                rawMaterial = this.CreateRawMaterial();

                if (rawMaterial == null && this.CadPart.Material != null)
                {
                    material = this.CadPart.Material;
                    rawMaterial = this.CadPart.RawMaterial;
                }
            }
            else
            {
                if (this.DesignPart != null)
                {
                    if (!string.IsNullOrEmpty(this.DesignPart.RawMaterialName) || this.DesignPart.RawMaterialId != 0)
                    {
                        // This early return skips UpdateThicknessMismatchInfo, so no builder
                        // result entry is recorded and the plain material stays null.
                        rawMaterial = this.CreateMaterialWithThicknessMismatchCheck();
                        return Tuple.Create(rawMaterial, material);
                    }
                }

                // When the design material is not used, this reads PartComponent.ModelerPart,
                // which must not be null.
                var materialInfo = this.GetMaterialInfo();

                // When the modeler part has no material name, the design part's name fills the
                // gap, so the builder still has a name to look up.
                if (string.IsNullOrEmpty(materialInfo.MaterialName) && !string.IsNullOrEmpty(this.DesignPart?.MaterialName))
                {
                    materialInfo.MaterialName = this.DesignPart.MaterialName;
                }

                bool isNonNeutralMaterialAssigned = false;
                bool includeOnlyNeutralMaterial = true;

                // Only with no CAD part and no design part but a manufacturing part are
                // non-neutral materials allowed in the lookup. With a design part, the non-neutral
                // flag comes from it. With none of these parts, the defaults false and true
                // remain.
                if (this.CadPart == null && this.DesignPart == null && this.ManufacturingPart != null)
                {
                    isNonNeutralMaterialAssigned = true;
                    includeOnlyNeutralMaterial = false;
                }
                else if (this.DesignPart != null)
                {
                    isNonNeutralMaterialAssigned = this.DesignPart.IsNonNeutralMaterialAssigned;
                }

                var rawMaterialResult = builder.Build(materialInfo, isNonNeutralMaterialAssigned, includeOnlyNeutralMaterial);

                rawMaterial = rawMaterialResult.Output;

                // Runs when the builder found nothing for a known name. With a non-zero thickness,
                // a non-neutral name and thickness records an error; otherwise a bare material is
                // created when the builder still reported MaterialAssigned. With zero thickness
                // the non-neutral check is skipped.
                if (rawMaterial == null && !string.IsNullOrEmpty(materialInfo.MaterialName))
                {
                    if (!TcAccuracy.IsLengthZero(materialInfo.PartThickness))
                    {
                        if (TcMaterialCreator.IsNonNeutralMaterial(materialInfo.MaterialName, materialInfo.PartThickness))
                        {
                            TsResultInfo resultInfo = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.NonNeutralMaterialPart, TeCADErrorSubTypeInfo.InvalidNonNeutralMaterial);
                            this.ResultInfo.Add(resultInfo);
                        }
                        else if (rawMaterialResult.Result.ResultState == TeCADPartState.MaterialAssigned)
                        {
                            material = TcMaterialCreator.CreateMaterial(materialInfo.MaterialName);
                        }
                    }
                    else if (rawMaterialResult.Result.ResultState == TeCADPartState.MaterialAssigned)
                    {
                        material = TcMaterialCreator.CreateMaterial(materialInfo.MaterialName);
                    }
                }

                // Records the builder result for both outcomes of the lookup above, including a
                // successful one.
                this.UpdateThicknessMismatchInfo(rawMaterialResult);
            }

            return Tuple.Create(rawMaterial, material);
        }

        /// <summary>
        /// Builds the CAD part.
        /// </summary>
        /// <returns>Returns the TcCADPart.</returns>
        public TcResult<List<TsResultInfo>, TcCADPart> Build()
        {
            // Runs the full flow with geometry results recorded and returns the shared list, not a
            // copy.
            var cadPart = this.GetCADPart();

            return new TcResult<List<TsResultInfo>, TcCADPart>(this.ResultInfo, cadPart);
        }

        public TcResult<List<TsResultInfo>, TcCADPart> BuildEmptyPart()
        {
            // Geometry results are not recorded. For a NeutralMaterialPart state the final
            // part-state entry is also left out.
            var cadPart = this.GetCADPart(false);

            return new TcResult<List<TsResultInfo>, TcCADPart>(this.ResultInfo, cadPart);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initializes the build information.
        /// </summary>
        /// <param name="cadPartBuildInfo">CAD part build information.</param>
        /// <returns>Returns the build information.</returns>
        private static TsCadPartInfo InitializeBuildInfo(TsCadPartInfo cadPartBuildInfo)
        {
            // The lists are reset to empty so that CreateCADPart and UpdateCADPart never receive
            // null feature lists for states that build no features. The caller reassigns the
            // returned value, which keeps the reset whether TsCadPartInfo is a value type or a
            // reference type.
            cadPartBuildInfo.CadBendFeatures = new List<TcCADBendFeature>();
            cadPartBuildInfo.CadFormFeatures = new List<TcCADFormFeature>();
            cadPartBuildInfo.TwoDFormFeatures = new List<Tc2DFormFeature>();
            cadPartBuildInfo.CadPartGeometry = null;
            cadPartBuildInfo.Material = null;
            return cadPartBuildInfo;
        }

        /// <summary>
        /// Creates the CAD part.
        /// </summary>
        /// <param name="cadPartInfo">CAD part information.</param>
        /// <returns>Returns the TcCADPart.</returns>
        private static TcCADPart CreateCADPart(TsCadPartInfo cadPartInfo)
        {
            return new TcCADPart(
                cadPartInfo.CadPartGeometry,
                cadPartInfo.CadBendFeatures,
                cadPartInfo.CadFormFeatures,
                cadPartInfo.TwoDFormFeatures);
        }

        /// <summary>
        /// Updates the raw material result information.
        /// </summary>
        /// <param name="rawMaterialResultInfo">Raw material result information.</param>
        /// <returns>Returns the updated raw material result info.</returns>
        private static TsResultInfo UpdateRawMaterialResultInfo(TsResultInfo rawMaterialResultInfo)
        {
            // Collapses a raw-material result into two outcomes. NonNeutralMaterialPart and
            // MaterialNotFoundinDB both map to NonNeutralMaterialPart, and every other state maps
            // to MaterialAssigned.
            TeCADPartState rawMaterialCheckResultState = TeCADPartState.MaterialAssigned;

            if (rawMaterialResultInfo.ResultState == TeCADPartState.NonNeutralMaterialPart ||
                 rawMaterialResultInfo.ResultState == TeCADPartState.MaterialNotFoundinDB)
            {
                rawMaterialCheckResultState = TeCADPartState.NonNeutralMaterialPart;
            }

            return new TsResultInfo(TeCADErrorType.PartMaterial, rawMaterialCheckResultState);
        }

        /// <summary>
        /// Determines whether [is cad part valid] [the specified build results information].
        /// </summary>
        /// <param name="buildResultsInfo">Build results information.</param>
        /// <returns>Returns true if CAD part is valid, otherwise false.</returns>
        private static bool IsCadPartValid(List<TsResultInfo> buildResultsInfo)
        {
            // An empty list is invalid. Each entry of a listed type whose state is not one of that
            // type's allowed states makes the result false, which is never reset to true. Entries
            // of other types are ignored. Example: a single PartState entry with SheetMetalPart
            // gives true; adding a PartMaterial entry with MaterialAssigned gives false.
            bool isValid = buildResultsInfo.Count != 0;

            foreach (var buildResult in buildResultsInfo)
            {
                switch (buildResult.ResultType)
                {
                    case TeCADErrorType.PartGeometry:
                        {
                            if (buildResult.ResultState != TeCADPartState.GeometryFailed && buildResult.ResultState != TeCADPartState.MissingBendLine)
                            {
                                isValid = false;
                            }

                            break;
                        }

                    case TeCADErrorType.PartMaterial:
                        {
                            if (buildResult.ResultState != TeCADPartState.ThicknessMismatch &&
                                 buildResult.ResultState != TeCADPartState.RawMaterialThicknessMismatch)
                            {
                                isValid = false;
                            }

                            break;
                        }

                    case TeCADErrorType.PartState:
                        {
                            if (buildResult.ResultState != TeCADPartState.SheetMetalPart)
                            {
                                isValid = false;
                            }

                            break;
                        }
                }
            }

            return isValid;
        }

        private static bool RootPartHasMultipleComponents(TcComponent activeComponent)
        {
            // Counts the non-empty components under the parent, which includes this component.
            // With no parent the null-conditional makes the comparison false. Example: two
            // non-empty components under one parent give true.
            var rootComponents = activeComponent.SpaceClaimComponent.Component.Parent?.Components.Where(c => !TcSpaceClaimComponentUtils.IsEmptyComponent(c));

            if (rootComponents?.Count() > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the export geometry type.
        /// </summary>
        /// <param name="cadPart">CAD part.</param>
        private void UpdateExportGeometryType(TcCADPart cadPart)
        {
            // All three conditions are needed: an order session, the UseOriginalGeometry setting,
            // and a fab containing a geo file. This method only ever sets StepExport and never
            // resets the type back.
            if (this.OrderDataSession != null &&
                TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>(
                    "SheetMetal.Design.UseOriginalGeometry") && this.OrderDataSession.IsFabContainsGeoFile())
            {
                cadPart.ExportGeometryType = TeGeoExportGeometryType.StepExport;
            }
        }

        /// <summary>
        /// Creates the raw material.
        /// </summary>
        /// <returns>Returns the TcRawMaterial.</returns>
        private TcRawMaterial CreateRawMaterial()
        {
            // Reached only from BuildRawMaterial when CadPart, its raw material and its material
            // are set; DesignPart is read without a null check. Different ids rebuild from the
            // design part using its MaterialName. Equal ids first compare thicknesses, then
            // rebuild from the CAD part's own id, name and thickness with the flag forced to true.
            TcRawMaterial rawMaterial;

            TcRawMaterialBuilder builder = new TcRawMaterialBuilder(new TcMaterialProviderFactory());

            if (this.DesignPart.RawMaterialId != this.CadPart.RawMaterial.RawMaterialId)
            {
                rawMaterial = builder.BuildRawMaterial(
                    this.DesignPart.RawMaterialId,
                    this.DesignPart.MaterialName,
                    this.DesignPart.Thickness,
                    this.DesignPart.IsNonNeutralMaterialAssigned);

                if (rawMaterial == null &&
                    TcMaterialCreator.IsNonNeutralMaterial(this.DesignPart.MaterialName, this.DesignPart.Thickness))
                {
                    TsResultInfo resultInfo = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.NonNeutralMaterialPart, TeCADErrorSubTypeInfo.InvalidNonNeutralMaterial);
                    this.ResultInfo.Add(resultInfo);
                }
            }
            else
            {
                // A zero imported thickness skips the comparison. Example: raw material thickness
                // 2.0 with imported 3.0 records RawMaterialThicknessMismatch and returns null;
                // imported 0 goes on to rebuild.
                bool hasEqualThickness = TcAccuracy.EqualLengths(this.CadPart.RawMaterial.RawMaterialThickness.Value, this.DesignPart.ImportedPartThickness);
                if (!TcAccuracy.IsLengthZero(this.DesignPart.ImportedPartThickness) && !hasEqualThickness)
                {
                    TsResultInfo resultInfo = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.RawMaterialThicknessMismatch);

                    this.ResultInfo.Add(resultInfo);

                    return null;
                }

                rawMaterial = builder.BuildRawMaterial(
                    this.CadPart.RawMaterial.RawMaterialId,
                    this.CadPart.Material.Name,
                    this.CadPart.Material.Thickness.Value,
                    true);
            }

            return rawMaterial;
        }

        /// <summary>
        /// Creates the material with thickness mismatch check.
        /// </summary>
        /// <returns>Returns the TcRawMaterial.</returns>
        private TcRawMaterial CreateMaterialWithThicknessMismatchCheck()
        {
            // The lookup runs only when the imported thickness is zero or equals the design
            // thickness within TcAccuracy. Otherwise a RawMaterialThicknessMismatch is recorded
            // and null is returned. Example: design 2.0 with imported 3.0 gives the mismatch.
            TcRawMaterial rawMaterial = null;
            if (this.DesignPart.ImportedPartThickness.Equals(0) || TcAccuracy.EqualLengths(this.DesignPart.Thickness, this.DesignPart.ImportedPartThickness))
            {
                TcRawMaterialBuilder builder = new TcRawMaterialBuilder(new TcMaterialProviderFactory());
                // A non-zero raw material id selects the id-based overload; with id 0 the lookup
                // is by material name alone.
                rawMaterial = this.DesignPart.RawMaterialId != 0 ?
                    builder.BuildRawMaterial(
                    this.DesignPart.RawMaterialId,
                    this.DesignPart.MaterialName,
                    this.DesignPart.Thickness,
                    this.DesignPart.IsNonNeutralMaterialAssigned) :
                    builder.BuildRawMaterial(
                    this.DesignPart.MaterialName,
                    this.DesignPart.Thickness,
                    this.DesignPart.IsNonNeutralMaterialAssigned);

                if (rawMaterial == null &&
                    TcMaterialCreator.IsNonNeutralMaterial(this.DesignPart.MaterialName, this.DesignPart.Thickness))
                {
                    TsResultInfo resultInfo = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.NonNeutralMaterialPart, TeCADErrorSubTypeInfo.InvalidNonNeutralMaterial);
                    this.ResultInfo.Add(resultInfo);
                }
            }
            else
            {
                TsResultInfo resultInfo = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.RawMaterialThicknessMismatch);
                this.ResultInfo.Add(resultInfo);
            }

            return rawMaterial;
        }

        /// <summary>
        /// Updates the thickness mismatch information.
        /// </summary>
        /// <param name="rawMaterialResult">Raw material result information.</param>
        private void UpdateThicknessMismatchInfo(TcResult<TsResultInfo, TcRawMaterial> rawMaterialResult)
        {
            // The builder result is recorded first. A MaterialThicknessMismatch state adds a
            // ThicknessMismatch entry, one of the two material states that IsCadPartValid treats
            // as acceptable.
            this.ResultInfo.Add(rawMaterialResult.Result);

            if (rawMaterialResult.Result.ResultState == TeCADPartState.MaterialThicknessMismatch)
            {
                TsResultInfo thicknessMismatchCheckResultInfo = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.ThicknessMismatch);

                this.ResultInfo.Add(thicknessMismatchCheckResultInfo);
            }
        }

        /// <summary>
        /// Gets thecad part.
        /// </summary>
        /// <param name="addPartResult">if set to <c>true</c> [add part result].</param>
        /// <returns>Returns the TcCADPart.</returns>
        private TcCADPart GetCADPart(bool addPartResult = true)
        {
            // The state is computed before the switch, and computing it can report or log messages
            // for assemblies and featureless parts. OriginalFile is set before
            // InitializeBuildInfo, which leaves it untouched.
            TsCadPartInfo cadPartBuildInfo = new TsCadPartInfo();

            if (this.DesignPart != null)
            {
                cadPartBuildInfo.OriginalFile = this.DesignPart.ImportPartName;
            }

            var partStateResultInfo = this.GetPartStateInfo();
            cadPartBuildInfo = InitializeBuildInfo(cadPartBuildInfo);
            bool exceptionOccured = false;

            try
            {
                TeCADErrorSubTypeInfo subType;

                switch (partStateResultInfo.ResultState)
                {
                    case TeCADPartState.SheetMetalPart:

                        // Features are built before geometry, so an asymmetric joggle throws
                        // before any geometry result is recorded; the handler then builds the
                        // fallback geometry.
                        cadPartBuildInfo.CadFeatures = this.BuildCADFeatures();
                        cadPartBuildInfo.CadBendFeatures = cadPartBuildInfo.CadFeatures.CadBendFeatures;
                        cadPartBuildInfo.CadFormFeatures = cadPartBuildInfo.CadFeatures.CadFormFeatures;
                        cadPartBuildInfo.TwoDFormFeatures = cadPartBuildInfo.CadFeatures.TwoDFormFeatures;
                        cadPartBuildInfo.CadPartGeometry = this.BuildCADGeometry(addPartResult);

                        // Several components under the root are only reported as an error; the
                        // build continues.
                        if (RootPartHasMultipleComponents(PartComponent))
                        {
                            TcMessageUtility.ReportStatus((int)TeMessage.RootComponent, TeMessageType.ERROR);
                        }

                        // A hard import failure throws. For other subtypes the collected problems
                        // throw a validation error unless they are marked as ignored on the datum
                        // plane; ignored problems are recorded as warnings and the build
                        // continues.
                        if (!this.CheckIfImportSuccessful(out subType))
                        {
                            if (subType == TeCADErrorSubTypeInfo.ImportPartFailed)
                            {
                                throw new TcSheetPartGeometryException(TeSheetGeometryExceptionType.ImportFailed, subType);
                            }

                            if (!string.IsNullOrEmpty(subType.ToString()))
                            {
                                List<TeCADErrorSubTypeInfo> errorList = new List<TeCADErrorSubTypeInfo>();

                                if (this.PartComponent != null)
                                {
                                    DatumPlane datumPlane = Tc2DImportGeometryProblemHelper.GetImportDatumPlane(this.PartComponent.ModelerPart);

                                    // Reads the types listed under GEO_IMPORT_FAILED and appends,
                                    // for each of them, the types listed under its own name. The
                                    // list therefore holds these nested types, not the top-level
                                    // ones.
                                    foreach (var errorType in Tc2DImportGeometryProblemHelper.GetImportErrorTypes(datumPlane, "GEO_IMPORT_FAILED"))
                                    {
                                        errorList.AddRange(Tc2DImportGeometryProblemHelper.GetImportErrorTypes(datumPlane, errorType.ToString()));
                                    }

                                    if (!Tc2DImportGeometryProblemHelper.AreErrorTypeProblemsIgnored(datumPlane, subType.ToString(), errorList.Select(s => s.ToString())))
                                    {
                                        throw new TcSheetPartGeometryException(TeSheetGeometryExceptionType.ValidationError, subType, errorList);
                                    }

                                    IEnumerable<TsResultInfo> warnings = TcCADPartBuilderHelper.GetResultInfos(TeSheetGeometryExceptionType.GeometryValidationReportWarning, subType, errorList);
                                    this.ResultInfo.AddRange(warnings);
                                }
                            }
                        }

                        // The state here is always SheetMetalPart, so BuildRawMaterial takes its
                        // CAD-part branch or its material-info branch.
                        var rawMaterialResultInfo = this.BuildRawMaterial(partStateResultInfo.ResultState);

                        cadPartBuildInfo.RawMaterial = rawMaterialResultInfo.Item1;
                        cadPartBuildInfo.Material = rawMaterialResultInfo.Item2;

                        if (this.DesignPart != null)
                        {
                            cadPartBuildInfo.DesignToolList = this.DesignPart.DesignToolList;
                            cadPartBuildInfo.UnfoldStrategy = this.DesignPart.UnfoldStrategy;
                            cadPartBuildInfo.ImportedPartThickness = this.DesignPart.ImportedPartThickness;
                        }

                        // When a raw material exists, its material wins, and the break skips the
                        // MaterialAssigned entry further down that depends on the existing CAD
                        // part.
                        if (cadPartBuildInfo.RawMaterial != null)
                        {
                            cadPartBuildInfo.Material = cadPartBuildInfo.RawMaterial.Material;
                            break;
                        }
                        else if (!string.IsNullOrEmpty(this.DesignPart?.MaterialName) && this.DesignPart.DesignedPartState == TeDesignedPartState.MaterialAssigned)
                        {
                            var mat = TcMaterialCreator.CreateMaterial(this.DesignPart.MaterialName);
                            cadPartBuildInfo.Material = mat;
                            TsResultInfo resultInfo = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.NonNeutralMaterialPart);
                            this.ResultInfo.Add(resultInfo);

                            if (this.CadPart != null && this.CadPart.Material == null)
                            {
                                TsResultInfo rawMaterialResultInfo1 = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.MaterialAssigned);

                                this.ResultInfo.Add(rawMaterialResultInfo1);
                            }
                        }
                        else
                        {
                            // Records MaterialNotFoundinDB when BuildRawMaterial returned no plain
                            // material and MaterialAssigned when it returned one.
                            // NonNeutralMaterialPart is added in both cases.
                            if (cadPartBuildInfo.Material == null)
                            {
                                TsResultInfo rawMaterialResultInfo1 = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.MaterialNotFoundinDB);

                                this.ResultInfo.Add(rawMaterialResultInfo1);
                            }
                            else
                            {
                                TsResultInfo rawMaterialResultInfo1 = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.MaterialAssigned);
                                this.ResultInfo.Add(rawMaterialResultInfo1);
                            }

                            TsResultInfo resultInfo = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.NonNeutralMaterialPart);

                            this.ResultInfo.Add(resultInfo);
                        }

                        // Reached only when no raw material was found, because that case breaks
                        // out earlier.
                        if (this.CadPart != null && this.CadPart.Material != null)
                        {
                            TsResultInfo materialState = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.MaterialAssigned);

                            this.ResultInfo.Add(materialState);
                        }

                        break;

                    case TeCADPartState.NeutralMaterialPart:
                    case TeCADPartState.Assembly:
                        {
                            // Geometry only, with no features or raw material; the material comes
                            // from the design part's name when one is present.
                            cadPartBuildInfo.CadPartGeometry = this.BuildCADGeometry(addPartResult);

                            if (this.DesignPart != null && !string.IsNullOrEmpty(this.DesignPart.MaterialName))
                            {
                                cadPartBuildInfo.Material = TcMaterialCreator.CreateMaterial(this.DesignPart.MaterialName);
                            }

                            if (!this.CheckIfImportSuccessful(out subType))
                            {
                                // Clearing the flag here means a NeutralMaterialPart that leaves
                                // through the break below gets no final part-state entry, and the
                                // fallback geometry built in the handler is not recorded either.
                                addPartResult = false;
                                if (subType == TeCADErrorSubTypeInfo.ImportPartFailed)
                                {
                                    throw new TcSheetPartGeometryException(TeSheetGeometryExceptionType.ImportFailed, subType);
                                }

                                // Without a component there is no datum plane to read, so the
                                // switch is left without throwing. Unlike the sheet-metal path,
                                // there is no ignore check here: with a component, the remaining
                                // failures always throw.
                                if (string.IsNullOrEmpty(subType.ToString()) || this.PartComponent == null)
                                {
                                    break;
                                }

                                List<TeCADErrorSubTypeInfo> errorList = new List<TeCADErrorSubTypeInfo>();
                                DatumPlane datumPlane = Tc2DImportGeometryProblemHelper.GetImportDatumPlane(this.PartComponent.ModelerPart);

                                foreach (var errorType in Tc2DImportGeometryProblemHelper.GetImportErrorTypes(datumPlane, "GEO_IMPORT_FAILED"))
                                {
                                    errorList.AddRange(Tc2DImportGeometryProblemHelper.GetImportErrorTypes(datumPlane, errorType.ToString()));
                                }

                                throw new TcSheetPartGeometryException(TeSheetGeometryExceptionType.ValidationError, subType, errorList);
                            }

                            break;
                        }

                    case TeCADPartState.NoAssemblyBody:
                        {
                            // The solid-body state is recorded as a geometry entry. The design
                            // part then keeps its material name and thickness while the other
                            // values passed to Update are set to empty or zero. DesignPart must
                            // not be null here.
                            TsResultInfo resultInfo = new TsResultInfo(TeCADErrorType.PartGeometry, TeCADPartState.NoAssemblyBody);

                            this.ResultInfo.Add(resultInfo);

                            this.DesignPart.Update(
                                this.DesignPart.MaterialName,
                                string.Empty,
                                0,
                                this.DesignPart.Thickness,
                                0,
                                false);

                            cadPartBuildInfo.CadPartGeometry = this.BuildCADGeometry(addPartResult);
                            break;
                        }

                    case TeCADPartState.NoPart:
                        // With no part nothing is built. Only a hard import failure throws; other
                        // failure subtypes are ignored.
                        if (this.CheckIfImportSuccessful(out subType))
                        {
                            break;
                        }

                        if (subType == TeCADErrorSubTypeInfo.ImportPartFailed)
                        {
                            throw new TcSheetPartGeometryException(TeSheetGeometryExceptionType.ImportFailed, subType);
                        }

                        break;
                }
            }
            catch (TcSheetPartGeometryException exception)
            {
                // The exception becomes result entries and forces the part invalid. The fallback
                // geometry skips the bend graph and follows addPartResult, which the
                // NeutralMaterialPart path may have cleared.
                IEnumerable<TsResultInfo> results = TcCADPartBuilderHelper.GetExceptionResultInfos(exception);
                this.ResultInfo.AddRange(results);
                exceptionOccured = true;

                cadPartBuildInfo.CadPartGeometry = this.BuildCADGeometry(addPartResult, false);
            }

            // Evaluated before the part-state entry is appended, so that entry never affects this
            // check.
            bool isValidCADPart = IsCadPartValid(this.ResultInfo) && !exceptionOccured;
            // A new part is created for NoPart, for a missing CAD part or after an exception.
            // Otherwise the existing CAD part is updated in place.
            bool createNewCADPart = (partStateResultInfo.ResultState == TeCADPartState.NoPart || this.CadPart == null) || exceptionOccured;

            if (this.CadPart != null)
            {
                // BuildCADPart applies this value only to newly created parts, so an updated part
                // keeps its own export type unless UpdateExportGeometryType switches it to
                // StepExport.
                cadPartBuildInfo.ExportGeometryType = this.CadPart.ExportGeometryType;
            }
            else
            {
                cadPartBuildInfo.ExportGeometryType = TeGeoExportGeometryType.Standard;
            }

            var cadPart = this.BuildCADPart(cadPartBuildInfo, isValidCADPart, createNewCADPart);

            // The thickness entry is recorded only for a live component with a raw material
            // applied. It reports whether applying the material changed the geometry thickness.
            if (cadPart != null &&
                cadPart.Component != null &&
                !cadPart.Component.IsDeleted &&
                cadPart.RawMaterial != null)
            {
                if (cadPart.IsCadPartGeometryThicknessUpdated())
                {
                    this.ResultInfo.Add(new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.PartThicknessUpdated));
                }
                else
                {
                    this.ResultInfo.Add(new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.PartThicknessConfirmed));
                }
            }

            // The state entry is skipped only when the results are suppressed for a
            // NeutralMaterialPart, or when any LibraryMismatch entry exists. Example:
            // BuildEmptyPart on a featureless part adds no state entry.
            if (addPartResult || partStateResultInfo.ResultState != TeCADPartState.NeutralMaterialPart)
            {
                if (this.ResultInfo.All(resInfo => resInfo.ResultState != TeCADPartState.LibraryMismatch))
                {
                    this.ResultInfo.Add(partStateResultInfo);
                }
            }

            return cadPart;
        }

        /// <summary>
        /// Determines whether or not sub type is Import Failed.
        /// </summary>
        /// <param name="subType">The subtype.</param>
        /// <returns>Returns true if import is successful, otherwise false.</returns>
        private bool CheckIfImportSuccessful(out TeCADErrorSubTypeInfo subType)
        {
            // With no modeler part the result is success with the default subtype. An
            // IMPORT_PART_FAILED attribute on the modeler part takes precedence over the datum
            // plane.
            subType = default(TeCADErrorSubTypeInfo);
            if (this.PartComponent?.ModelerPart != null)
            {
                if (this.PartComponent.ModelerPart.GetTextAttribute("IMPORT_PART_FAILED", out _))
                {
                    subType = TeCADErrorSubTypeInfo.ImportPartFailed;
                    return false;
                }

                if (Tc2DImportGeometryProblemHelper.GetImportDatumPlane(this.PartComponent.ModelerPart) is DatumPlane datumPlane && datumPlane.TextAttributes.ContainsKey("GEO_IMPORT_FAILED"))
                {
                    // An empty attribute value counts as success. A non-empty value must match an
                    // enum member name, since Enum.Parse throws ArgumentException for unknown
                    // names.
                    if (datumPlane.TryGetTextAttribute("GEO_IMPORT_FAILED", out var subTypeValue) && !string.IsNullOrEmpty(subTypeValue))
                    {
                        subType = (TeCADErrorSubTypeInfo)System.Enum.Parse(typeof(TeCADErrorSubTypeInfo), subTypeValue);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the cad part.
        /// </summary>
        /// <param name="cadPartInfo">Build information regarding the part.</param>
        /// <param name="isValidCADPart">If Part is valid or not.</param>
        /// <param name="createNewCADPart">If new part has to be created or part has to be updated.</param>
        private TcCADPart BuildCADPart(TsCadPartInfo cadPartInfo, bool isValidCADPart, bool createNewCADPart)
        {
            // createNewCADPart is true whenever CadPart is null, so UpdateCADPart only runs on an
            // existing part.
            TcCADPart cadPart = createNewCADPart
                ? CreateCADPart(cadPartInfo)
                : this.UpdateCADPart(cadPartInfo);

            try
            {
                cadPart.OriginalFile = cadPartInfo.OriginalFile;
                // The raw material is applied first; the plain material is applied only when there
                // is no raw material. If an apply call throws, the thickness, tool list and export
                // type assignments after it are skipped.
                cadPart.ApplyMaterial(cadPartInfo.RawMaterial);

                if (cadPartInfo.Material != null && cadPartInfo.RawMaterial == null)
                {
                    cadPart.ApplyMaterial(cadPartInfo.Material);
                }

                cadPart.ImportedPartThickness = cadPartInfo.ImportedPartThickness;
                cadPart.DesignToolList = cadPartInfo.DesignToolList;
                cadPart.UnfoldStrategy = cadPartInfo.UnfoldStrategy;

                if (createNewCADPart)
                {
                    cadPart.ExportGeometryType = cadPartInfo.ExportGeometryType;
                }

                this.UpdateExportGeometryType(cadPart);
            }
            catch (TcThicknessChangeException)
            {
                // Thickness rejected: the part is marked invalid and MaterialAssigned is recorded.
                // A warning shows the raw material thickness in user units, then the plain
                // material is applied instead.
                isValidCADPart = false;

                this.HandleThicknessAssignmentException();

                if (cadPartInfo.RawMaterial != null)
                {
                    TcMessageUtility.ReportStatus((int)TeMessage.ThicknessAssignmentException, TeMessageType.WARNING, cadPartInfo.RawMaterial.RawMaterialThickness.ConvertToUserUnit());
                }

                cadPart.ApplyMaterial(cadPartInfo.Material);
            }
            catch (System.InvalidOperationException)
            {
                // Same entry as the thickness case but with no warning and no fallback material.
                this.HandleThicknessAssignmentException();

                isValidCADPart = false;
            }

            // Set on every path, so the exception handlers above can override the validity
            // computed by the caller.
            cadPart.IsValid = isValidCADPart;

            return cadPart;
        }

        /// <summary>
        /// Updates the cad part.
        /// </summary>
        /// <param name="cadPartInfo">Build information regarding the part.</param>
        private TcCADPart UpdateCADPart(TsCadPartInfo cadPartInfo)
        {
            // Mutates and returns the existing instance, so any holder of CadPart sees the new
            // geometry and feature lists.
            this.CadPart.Update(
                cadPartInfo.CadPartGeometry,
                cadPartInfo.CadBendFeatures,
                cadPartInfo.CadFormFeatures,
                cadPartInfo.TwoDFormFeatures);

            return this.CadPart;
        }

        /// <summary>
        /// Gets part state information.
        /// </summary>
        /// <returns>Returns the TsResultInfo.</returns>
        private TsResultInfo GetPartStateInfo()
        {
            // PartComponentState is read once. Assembly runs the structure checks, and Featureless
            // reports a warning and logs the import message in English. SolidPart maps to
            // NoAssemblyBody, which sends GetCADPart down its solid-body path.
            TeCADPartState partState = TeCADPartState.SheetMetalPart;

            switch (this.PartComponentState)
            {
                case TePartState.NoPart:
                    partState = TeCADPartState.NoPart;
                    break;

                case TePartState.Assembly:
                    partState = TeCADPartState.Assembly;
                    this.WriteLogForAssemblyStructureMessage();
                    break;

                case TePartState.FeaturelessPart:
                    TcMessageUtility.ReportStatus((int)TeMessage.GeometryUtility_ImportPart, TeMessageType.WARNING);
                    TcMessageUtility.LogMessageInEnglish((int)TeMessage.GeometryUtility_ImportPart, TeLoggingLevel.INFO);
                    partState = TeCADPartState.NeutralMaterialPart;
                    break;

                case TePartState.SheetMetalPart:
                    partState = TeCADPartState.SheetMetalPart;
                    break;

                case TePartState.SolidPart:
                    partState = TeCADPartState.NoAssemblyBody;
                    break;
            }

            return new TsResultInfo(TeCADErrorType.PartState, partState);
        }

        /// <summary>
        /// Gets material information.
        /// </summary>
        /// <returns>Returns the TsMaterilaInfo.</returns>
        private TsMaterilaInfo GetMaterialInfo()
        {
            TsMaterilaInfo materialInfo = new TsMaterilaInfo();

            // A missing CAD part is treated like an invalid one when a valid design material exists.
            // The first assignment to MaterialName is immediately overwritten by the design
            // material name.
            if (this.DesignPart != null && this.DesignPart.IsMaterialValid() && (this.CadPart == null || !this.CadPart.IsValid))
            {
                materialInfo.MaterialName = this.DesignPart.RawMaterialName;

                materialInfo.MaterialName = this.DesignPart.MaterialName;

                // The thickness is derived from the design material name and raw material id, not
                // read from the geometry.
                materialInfo.PartThickness = TcRawMaterialBuilderHelper.GetThickness(this.DesignPart.MaterialName, this.DesignPart.RawMaterialId);
            }
            else
            {
                // Empty names become null so that later IsNullOrEmpty checks and the builder see
                // one form for a missing name.
                materialInfo.MaterialName = !string.IsNullOrEmpty(this.PartComponent.ModelerPart.MaterialName)
                                                ? this.PartComponent.ModelerPart.MaterialName
                                                : null;

                materialInfo.RawMaterialName = !string.IsNullOrEmpty(this.PartComponent.ModelerPart.RawMaterialName)
                                                    ? this.PartComponent.ModelerPart.RawMaterialName
                                                    : null;

                // The thickness is taken only when MoveNext on Bodies reports an element;
                // otherwise it stays at its default and BuildRawMaterial treats it as zero.
                if (this.PartComponent.ModelerPart.Bodies.MoveNext())
                {
                    materialInfo.PartThickness = this.PartComponent.ModelerPart.Thickness;
                }
            }

            // Both message flags are turned off, so building material info from here never asks
            // for the assigned messages to be shown.
            materialInfo.DisplayMaterialAssignedMsg = false;
            materialInfo.DisplayThicknessAssignedMsg = false;

            return materialInfo;
        }

        private void WriteLogForAssemblyStructureMessage()
        {
            // The document is found by this builder's ModelerPart name. More than one root
            // component gives a warning. An active component with more than one body is then
            // reported as colliding or, failing that, as not merged.
            TiDocument document = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().GetDocument(this.ModelerPart.Name);

            if (document.RootPart.Components.Any())
            {
                if (document.RootPart.Components.Count() > 1)
                {
                    TcMessageUtility.ReportStatus((int)TeMessage.RootComponent, TeMessageType.WARNING);
                    TcMessageUtility.LogMessageInEnglish((int)TeMessage.RootComponent, TeLoggingLevel.INFO);
                }

                TcComponent activeComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent(document.RootPart.Components);

                if (activeComponent != null && activeComponent.Bodies.Count() > 1)
                {
                    if (this.ArePartFlangesSelfColliding(document))
                    {
                        TcMessageUtility.ReportStatus((int)TeMessage.RootComponentColliding, TeMessageType.WARNING);
                        TcMessageUtility.LogMessageInEnglish((int)TeMessage.RootComponentColliding, TeLoggingLevel.INFO);
                        // Returning here keeps the not-merged warning from also being reported for
                        // a colliding component.
                        return;
                    }

                    TcMessageUtility.ReportStatus((int)TeMessage.NotMergedComponent, TeMessageType.WARNING);
                    TcMessageUtility.LogMessageInEnglish((int)TeMessage.NotMergedComponent, TeLoggingLevel.INFO);
                }
            }
        }

        private bool ArePartFlangesSelfColliding(TiDocument document)
        {
            bool isColliding = false;

            // Only the first root component is examined, and its first bend must be valid to
            // anchor the check. Any other bend on a different design body that fails IsValidBend
            // means collision. Example: bend A valid on body 1 and bend B on body 2 with no
            // opposite faces gives true.
            TcModelerPart rootPart = document.RootPart.Components.First().ModelerPart;

            if (rootPart != null)
            {
                try
                {
                    var bends = rootPart.GetSheetMetalBends();

                    if (bends.Any() && this.IsValidBend(bends.First(), rootPart))
                    {
                        var mainBody = bends.First().BendFaces.First().Body;
                        // Except uses equality, so every bend equal to the first one is removed,
                        // not just the first position.
                        var differenceBends = bends.Except(new List<TcSheetMetalBend> { bends.First() });

                        foreach (var bend in differenceBends)
                        {
                            if (bend.BendFaces.First().Body.SCBody.DesignBody != mainBody.SCBody.DesignBody && !this.IsValidBend(bend, rootPart))
                            {
                                isColliding = true;
                                break;
                            }
                        }
                    }
                }
                catch (TcSheetPartGeometryException exception)
                {
                    // A geometry failure during the check is logged and treated as no collision.
                    TcLogger.LogMessage(exception, TeLoggingLevel.INFO);
                    return false;
                }
            }

            return isColliding;
        }

        private bool IsValidBend(TcSheetMetalBend bend, TcModelerPart part)
        {
            bool valid = true;

            // Only the first bend face is examined. The bend is valid when at least one of its
            // adjacent faces has an opposite face in the part.
            var bendFace = bend.BendFaces.First();
            var adjacentFaces = new List<TcFace>();
            foreach (var face in bendFace.GetAdjacentFaces())
            {
                var opFace = part.GetOppositeFace(face);
                if (opFace != null)
                {
                    adjacentFaces.Add(opFace);
                }
            }

            if (!adjacentFaces.Any())
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Handles the thickness assignment exception.
        /// </summary>
        private void HandleThicknessAssignmentException()
        {
            // Records MaterialAssigned. Validity has already been computed by then, so this entry
            // does not change the current part's IsValid; the caller sets that directly.
            TsResultInfo materialState = new TsResultInfo(TeCADErrorType.PartMaterial, TeCADPartState.MaterialAssigned);

            this.ResultInfo.Add(materialState);
        }

        /// <summary>
        /// Gets the Assymettric Joggle BendFeatures.
        /// </summary>
        /// <param name="cadBendFeatures">CAD Bend as list.</param>
        /// <returns>Returns list of bends.</returns>
        private IEnumerable<TcCADBendFeature> GetAssymettricJoggleBendFeatures(IEnumerable<TcCADBendFeature> cadBendFeatures)
        {
            // Evaluated lazily. IsSymmetricJoggleBend runs only when a caller enumerates the
            // result, and Any() stops at the first asymmetric joggle.
            return cadBendFeatures.Where(cb => cb.BendingType == TeBendingType.Joggle).Where(j => !j.SheetMetalBend.IsSymmetricJoggleBend());
        }
        #endregion
    }
}
