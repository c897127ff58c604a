/*
 * Fills the property-panel settings for a selected CAD part: only the first selected object is
 * looked at, and if it is a TcCADPart the shared property-state map for the panel gets its
 * visibility, choice lists and read-only flags set, then is returned together with the selection.
 * Most editable choices are locked when the part is not sheet metal or has unsaved changes
 * (IsDirty). Private helpers supply the choice lists: fixed enum lists, raw material names
 * filtered by unit system and matched on material name and thickness, export geometry types that
 * depend on the current data session, and checks for assembly and flat-pattern state. The status
 * bar message is set on every call, whether or not a part was found.
 */
#region using ...

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Config;
using Valdano.DradaRio.AppFW.BaseFramework.NameTableMapping;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.AppFW.LocalizationFramework;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.BoostDesign.PropertyPanel;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.BoostDesignInfraInterface;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.ServiceFacadeInterface;
using Valdano.DradaRio.Common.ServiceFacadeInterface.AppFramework;
using Valdano.DradaRio.Common.ServiceFacadeInterface.DocumentManagement;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.BendLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.ToolLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtility;
using Valdano.DradaRio.DesignInfrastructure.Utilities;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimAppFwWrappers;
using Valdano.DradaRio.SpaceClaimInfra.DocumentManagement;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.Interface.ViewModel.Interface;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Logger;
using Valdano.DradaRio.SystemFW.Units;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.TechnologyUtility.Configuration;
using Valdano.DradaRio.ValdanoTechInfraInterface;

#endregion

namespace Valdano.DradaRio.BoostDesign.PropertyPanel.ShowStrategy
{
    /// <summary>
    /// ShowStrategy for the <see cref="TcCADPart"/>.
    /// Contains logic to determine what values should be displayed in the PropertyPanel for a CADPart.
    /// </summary>
    internal class TcCadPartShowPropertyStrategy : TcShowValueStrategy
    {
        #region private fields
        /// <summary>
        /// Copied to a list in the constructor, so later changes to the caller's sequence do not
        /// affect this strategy; a null argument makes ToList throw.
        /// </summary>
        private readonly List<TcPDMObject> mSelectedDocObjCollection;
        #endregion ////private fields

        #region Constructors and destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TcCadPartShowPropertyStrategy"/> class.
        /// </summary>
        /// <param name="irm">The irm.</param>
        /// <param name="taskFactory">Task Factory.</param>
        /// <param name="selectedDocObjCollection">Object with are currently selected.</param>
        public TcCadPartShowPropertyStrategy(TiInteractionResourceManager irm, TiTaskFactory taskFactory, IEnumerable<TcPDMObject> selectedDocObjCollection)
            : base(irm, taskFactory)
        {
            mSelectedDocObjCollection = selectedDocObjCollection.ToList();
        }
        #endregion ////Constructors and destructor

        #region public methods
        /// <summary>
        /// This method will be called when the PropertyTable update the objects. Here the parameters to show for SheetMetal Feature is set.
        /// </summary>
        /// <param name="pdmObject">The PDM object.</param>
        /// <returns>Context that contains the list of properties to show</returns>
        public override TsPropertyPageContext ShowPropertyof(TcPDMObject pdmObject)
        {
            List<TcPDMObject> selectedPdmCollection = new List<TcPDMObject>();
            List<Dictionary<string, TcPropertySpecification>> objPropertyList = new List<Dictionary<string, TcPropertySpecification>>();
            // Only the first selected object counts; on an empty selection or when it is not a
            // TcCADPart, both result lists stay empty and only the status message is produced.
            TcCADPart cadPart = mSelectedDocObjCollection.FirstOrDefault() as TcCADPart;
            if (cadPart != null)
            {
                selectedPdmCollection.Add(cadPart);
                // One provider serves both the raw material names and the external material names
                // offered below.
                var materialProvider = new TcMaterialProviderFactory().GetMaterialProvider();
                List<string> rawMaterialNames = GetRawMaterialNames(cadPart, materialProvider);
                // The direct cast throws if the registered tool utility facade is not also a bend
                // utility facade; its segment names fill DesignToolList.
                var bendSegLists = ((TiBendUtilityFacade)TcDataProviderFactory.GetProvider<TiToolUtilityFacade>()).BendInfo<TiBendSegmentList>();
                // Entries are read by indexer, so a key missing from the map throws; settings not
                // touched below keep whatever the map already holds.
                var dictionary = TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.PropertyPanel);
                dictionary["BendTable"].Visibility = true;
                dictionary["OriginalFile"].Visibility = true;
                dictionary["MaterialName"].StandardValues = materialProvider.GetMaterialExternalNames().ToList();
                // Example: a sheet metal part, not in GAM mode and not dirty, gets an editable
                // material; any one of the three conditions locks it.
                dictionary["MaterialName"].IsReadOnly = !(cadPart.CadPartGeometry.IsSheetMetalPart) || TcPropertyPageUtility.IsGAMSheetmetal() || cadPart.IsDirty;
                // A part without material passes a null name, so the thickness list is refreshed
                // without a material.
                TcThicknessUtility.RefreshThicknessList(cadPart.Material != null ? cadPart.Material.Name : null, dictionary, cadPart.GetThickness(), cadPart.IsDirty, cadPart.CadPartGeometry.IsSheetMetalPart);
                dictionary["RawMaterialName"].StandardValues = rawMaterialNames;
                // Also locked when exactly one name is offered, since there is nothing to choose;
                // that count includes the current raw material if it was appended.
                dictionary["RawMaterialName"].IsReadOnly = !cadPart.CadPartGeometry.IsSheetMetalPart || rawMaterialNames.Count() == 1 || cadPart.IsDirty;
                dictionary["DesignToolList"].Visibility = true;
                dictionary["DesignToolList"].StandardValues = bendSegLists.Select(o => o.Name).ToList();
                dictionary["DesignToolList"].IsReadOnly = !cadPart.CadPartGeometry.IsSheetMetalPart || cadPart.IsDirty;
                // KFactor is visible and editable only for the AcmMedialSurface unfold strategy;
                // for every other strategy it is hidden and locked.
                if (cadPart.UnfoldStrategy.Equals(TeUnfoldStrategyType.AcmMedialSurface))
                {
                    dictionary["KFactor"].Visibility = true;
                    dictionary["KFactor"].IsReadOnly = false;
                }
                else
                {
                    dictionary["KFactor"].Visibility = false;
                    dictionary["KFactor"].IsReadOnly = true;
                }
                dictionary["UnfoldStrategy"].Visibility = true;
                dictionary["UnfoldStrategy"].StandardValues = GetUnfoldStrategies();
                dictionary["UnfoldStrategy"].IsReadOnly = !cadPart.CadPartGeometry.IsSheetMetalPart || cadPart.IsDirty;
                dictionary["ExportGeometryType"].Visibility = true;
                dictionary["ExportGeometryType"].StandardValues = GetExportGeometryType().ToList();
                // Export geometry and notch option depend only on sheet metal state, not on
                // IsDirty, unlike the fields above.
                dictionary["ExportGeometryType"].IsReadOnly = !cadPart.CadPartGeometry.IsSheetMetalPart;
                dictionary["NotchReplacementOption"].Visibility = true;
                dictionary["NotchReplacementOption"].StandardValues = GetNotchReplacementOption().ToList();
                dictionary["NotchReplacementOption"].IsReadOnly = !cadPart.CadPartGeometry.IsSheetMetalPart;
                // The notch shape matters only for the two options that notch with settings, so
                // only they show the type list.
                bool showNotchType = cadPart.NotchReplacementOption == TeNotchReplacementOption.NotchCurrentSetting || cadPart.NotchReplacementOption == TeNotchReplacementOption.NotchDefaultSettings;
                dictionary["NotchReplacementType"].Visibility = showNotchType;
                // When hidden, the type's choice list and read-only flag are left as the map
                // already has them.
                if (showNotchType)
                {
                    dictionary["NotchReplacementType"].StandardValues = GetNotchReplacementType().ToList();
                    dictionary["NotchReplacementType"].IsReadOnly = false;
                }
                dictionary["AssemblyProcessState"].Visibility = true;
                // Editable only for a part whose component exists, is not deleted and is an
                // assembly.
                dictionary["AssemblyProcessState"].IsReadOnly = !IsPartAssembly(cadPart);
                dictionary["DefaultFormState"].Visibility = true;
                // Editable only when the part has at least one live component with a flat pattern.
                dictionary["DefaultFormState"].IsReadOnly = !IsPartUnfolded(cadPart);
                objPropertyList.Add(dictionary);
            }

            // The count in the message is the whole selection, even though only the first object
            // is shown.
            TcPropertyPageUtility.UpdateStatusBarMessage(string.Format(CultureInfo.CurrentCulture, CADViewModelResource.PART_SELECTED_MESSAGE, mSelectedDocObjCollection.Count()));
            // The second list holds the part or is empty; the property list holds the one map or
            // is empty, in step with it.
            return new TsPropertyPageContext(mSelectedDocObjCollection, selectedPdmCollection, objPropertyList);
        }
        #endregion ////public methods

        #region private methods
        /// <summary>
        /// Gets the type of the unfold strategies.
        /// </summary>
        /// <returns>Unfold strategies.</returns>
        private List<TeUnfoldStrategyType> GetUnfoldStrategies()
        {
            // A new list on each call, so callers may change it without affecting later calls.
            return new List<TeUnfoldStrategyType>
            {
                TeUnfoldStrategyType.ParallelOffsetLowerFaceMiddleLines,
                TeUnfoldStrategyType.ParallelOffsetUpperFaceMiddleLines,
                TeUnfoldStrategyType.AcmMedialSurface,
                TeUnfoldStrategyType.AcmMiddleSurface
            };
        }

        /// <summary>
        /// Gets the similar raw materials.
        /// </summary>
        /// <param name="rawMaterialinfos">The raw material infos.</param>
        /// <param name="cadPart">The cad part.</param>
        /// <returns>Similar raw materials.</returns>
        private List<TiRawMaterialInfo> GetSimilarRawMaterials(ICollection<TiRawMaterialInfo> rawMaterialinfos, TcCADPart cadPart)
        {
            // Example: a raw material of the same material name at 0.0020000005 m against a part
            // thickness of 0.002 differs by 5e-7, under 1e-6, so it matches; the part value is
            // compared without unit conversion, and a part without material matches nothing.
            return rawMaterialinfos.Where(rawMaterialInfo => cadPart.Material != null
                                                                && rawMaterialInfo.Material.Name == cadPart.Material.Name
                                                                && Math.Abs(rawMaterialInfo.Thickness.ToMeter() - cadPart.Material.Thickness.Value) < 1e-6).ToList();
        }

        /// <summary>
        /// Gets the name of the raw material.
        /// </summary>
        /// <param name="cadPart">The cad part.</param>
        /// <param name="materialProvider">The material provider.</param>
        /// <returns>List of raw material name.</returns>
        private List<string> GetRawMaterialNames(TcCADPart cadPart, TiMaterialProvider materialProvider)
        {
            IEnumerable<TiRawMaterialInfo> rawMaterialinfos = materialProvider.GetRawMaterials();

            TiApplicationSettingsManager applicationSettingsManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            bool filterByThicknessUnit;
            // The setting decides whether raw materials are limited to the unit system currently
            // used by the UI.
            applicationSettingsManager.TryGetValue("SheetMetal.Design.FilterThicknessUsingCurrentUnitSystem", out filterByThicknessUnit);

            List<TiRawMaterialInfo> filteredRawMaterials = new List<TiRawMaterialInfo>();
            if (filterByThicknessUnit)
            {
                var localizationManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiLocalizationManager>();
                TeUnitSystem unitSystem = localizationManager.UiUnitSystem;
                // Keeps only raw materials whose thickness unit equals the UI unit system, e.g.
                // metric entries when the UI is metric.
                filteredRawMaterials.AddRange(rawMaterialinfos.Where(mi => mi.ThicknessUnit == unitSystem));
            }
            else
            {
                filteredRawMaterials.AddRange(rawMaterialinfos);
            }

            List<TiRawMaterialInfo> similarRawMaterials = GetSimilarRawMaterials(filteredRawMaterials, cadPart);

            // If nothing matches the part's material and thickness, every filtered raw material is
            // offered instead of an empty list.
            if (!similarRawMaterials.Any())
            {
                similarRawMaterials = filteredRawMaterials.ToList();
            }

            var rawMaterialNames = similarRawMaterials.Select(rawMaterialInfo => rawMaterialInfo.Name).ToList();
            // The part's current raw material is appended when no offered entry has the same
            // RawMaterialName, so its present value stays in the list even if it was filtered out.
            if (cadPart.RawMaterial != null)
            {
                string currentMaterialName = cadPart.RawMaterial.RawMaterialName;
                if (!similarRawMaterials.Any(rawMaterialInfo => rawMaterialInfo.RawMaterialName == currentMaterialName))
                {
                    rawMaterialNames.Add(currentMaterialName);
                }
            }

            // Sorted with the current culture's string comparison, so order follows the user's
            // locale rather than ordinal character codes.
            rawMaterialNames.Sort(System.Globalization.CultureInfo.CurrentCulture.CompareInfo.Compare);
            return rawMaterialNames;
        }

        /// <summary>
        /// Gets the type of the export geometry.
        /// </summary>
        /// <returns>Geometry type.</returns>
        private IEnumerable<TeGeoExportGeometryType> GetExportGeometryType()
        {
            // Laser cutting and CAD part geometry are always offered.
            List<TeGeoExportGeometryType> geoTypes = new List<TeGeoExportGeometryType>
            {
                TeGeoExportGeometryType.LASER_CUTTING,
                TeGeoExportGeometryType.CAD_PARTGEO
            };
            // The LaPu processing data session for the root part of the current data scope; it may
            // be missing.
            var project =
                TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>()
                    .GetDataSession(mIRM.DataScope.RootPartUri, TeTechnologyContext.LaPuProcessing);

            // The input geo file option is added only when that session exists and its fab data
            // contains a geo file.
            if (project != null && project.IsFabContainsGeoFile())
            {
                geoTypes.Add(TeGeoExportGeometryType.INPUT_GEO_FILE);
            }

            return geoTypes;
        }

        /// <summary>
        /// Gets the notch replacement option.
        /// </summary>
        /// <returns>List of notch replacement option.</returns>
        private IEnumerable<TeNotchReplacementOption> GetNotchReplacementOption()
        {
            // A fresh list on each call with all six notch replacement options.
            return new List<TeNotchReplacementOption>
            {
                TeNotchReplacementOption.NoNotching,
                TeNotchReplacementOption.NotchViaPLricadDesign,
                TeNotchReplacementOption.NotchCurrentSetting,
                TeNotchReplacementOption.ViaKillLine,
                TeNotchReplacementOption.NotchDefaultSettings,
                TeNotchReplacementOption.ViaKillArea
            };
        }

        /// <summary>
        /// Gets the type of the notch replacement.
        /// </summary>
        /// <returns>List of notch replacement option.</returns>
        private IEnumerable<TeNotchReplacementType> GetNotchReplacementType()
        {
            return new List<TeNotchReplacementType>
            {
                TeNotchReplacementType.Rectangular,
                TeNotchReplacementType.Bow,
                TeNotchReplacementType.Circular,
                TeNotchReplacementType.Cloverleaf,
                TeNotchReplacementType.Loop,
                TeNotchReplacementType.Tangential
            };
        }

        /// <summary>
        /// Determines whether the given part is a assembly.
        /// </summary>
        /// <param name="cadPart">The cad part.</param>
        /// <returns>True when Part is assembly.</returns>
        private bool IsPartAssembly(TcCADPart cadPart)
        {
            bool isAssmPart = false;
            // A missing or deleted component gives false without asking the component utilities.
            if (cadPart != null && cadPart.Component != null && !(cadPart.Component.IsDeleted))
            {
                isAssmPart = TcSpaceClaimComponentUtils.IsAssembly(cadPart.Component, true);
            }

            return isAssmPart;
        }

        /// <summary>
        /// Determines whether the given part can be unfolded.
        /// </summary>
        /// <param name="cadPart">The cad part.</param>
        /// <returns>True if the sub part of CAD-Part has Flat-Geometry.</returns>
        private bool IsPartUnfolded(TcCADPart cadPart)
        {
            bool isUnfolded = false;
            // A missing or deleted part geometry gives false.
            if (cadPart != null && cadPart.CadPartGeometry != null && !cadPart.CadPartGeometry.IsDeleted())
            {
                TcSpaceClaimCADPart partdoc = cadPart.CadPartGeometry.SpaceClaimCADPart;
                if (partdoc != null && partdoc.Components.Any())
                {
                    // True as soon as any non-deleted component's template has a flat pattern;
                    // deleted components are ignored even if they have one.
                    isUnfolded = partdoc.Components.Where(c => !c.IsDeleted && c.Component.Template.FlatPattern != null).Any();
                }
            }
            return isUnfolded;
        }
        #endregion

    }
}
