using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    /// <summary>
    /// Utils to get valid thickness for a material
    /// </summary>
    public static class TcThicknessUtility
    {
        /// <summary>
        /// Refresh thickness list for the given material
        /// </summary>
        /// <param name="materialName">materialName</param>
        /// <param name="propertySpecifications">dictionary of all material properties with key and propertyspec</param>
        /// <param name="currentPartThicknessValue">Current Material thickness used in Part</param>
        /// <param name="isSheetMetal">sheetmetal or not</param>
        public static void RefreshThicknessList(string materialName, Dictionary<string, TcPropertySpecification> propertySpecifications, TcLength currentPartThicknessValue, bool isCadPartDirty, bool isSheetMetal = true)
        {
            if (!string.IsNullOrEmpty(materialName))
            {
                bool useFilter;
                // If the setting is missing, TryGetValue leaves useFilter false and the unfiltered
                // list is used.
                TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue("SheetMetal.Design.FilterThicknessUsingCurrentUnitSystem", out useFilter);
                List<TcLength> thicknessList = new List<TcLength>();

                // List of all possible material thickness based on the filter condition
                thicknessList.AddRange(GetThicknessForMaterialFromDb(materialName, useFilter));

                //add material thickness of the current part if the filter has left it out
                if (useFilter && !thicknessList.Contains(currentPartThicknessValue))
                {
                    thicknessList.Add(currentPartThicknessValue);
                }

                // An empty material name leaves the standard values unchanged but still updates
                // the read-only state below.
                propertySpecifications["MaterialThickness"].StandardValues = thicknessList;
            }

            // Thickness is read-only for non sheet metal parts, GAM sheet metal, or when the CAD
            // part is dirty.
            propertySpecifications["MaterialThickness"].IsReadOnly = (!isSheetMetal || TcPropertyPageUtility.IsGAMSheetmetal()) | isCadPartDirty;
        }

        /// <summary>
        /// Gets the Thickness for given material from the material database
        /// </summary>
        /// <returns>
        /// The <see cref=" IEnumerable<TcLength> "/>.
        /// </returns>
        /// <param name="material">material string</param>
        public static IEnumerable<TcLength> GetThicknessForMaterialFromDb(string material)
        {
            var materialProvider = new TcMaterialProviderFactory().GetMaterialProvider();

            // Distinct removes only exact duplicate doubles, so values that differ by a tiny
            // rounding error both stay in the list.
            return materialProvider.GetMaterialThickness(material).Select(t => t).Distinct().Select((double v) => new TcLength(v));
        }

        /// <summary>
        /// Gets the Thickness for given material from the material database and filter using current unit system.
        /// </summary>
        /// <param name="material">materialName</param>
        /// <param name="unitSystem">using current unit system</param>
        /// <returns>list of material thickness sorted in increasing order</returns>
        public static IEnumerable<TcLength> GetFilteredThicknessForMaterialFromDb(string material, TeUnitSystem unitSystem)
        {
            var materialProvider = new TcMaterialProviderFactory().GetMaterialProvider();

            return materialProvider.GetFilteredMaterialThickness(material, unitSystem).Select(t => t).Distinct().Select((double v) => new TcLength(v));
        }

        /// <summary>
        /// Gets the Thickness for given material from the material database
        /// </summary>
        /// <returns>
        /// The <see cref=" IEnumerable<TcLength> "/>.
        /// </returns>
        /// <param name="material">material string</param>
        public static IEnumerable<TcLength> GetThicknessForMaterialFromDb(string material, bool useFilter)
        {
            var materialProvider = new TcMaterialProviderFactory().GetMaterialProvider();

            return materialProvider.GetMaterialThickness(material, useFilter).Select(t => t).Distinct().Select((double v) => new TcLength(v));
        }
    }
}
