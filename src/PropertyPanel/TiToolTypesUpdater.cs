/*
 * Works out which upper and lower tools and tool categories can be offered for one bend feature.
 * UpdateUpperAndLowerToolLists derives flange lengths and the bend zone length from the part and
 * reads the tool-filtering setting. It passes these, with the feature and material data, through
 * GetToolsData to the bend technology provider. The four result lists come back in a
 * TsToolTypeDataContainer, and missing upper or lower tools are reported as error statuses.
 */
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.DesignInfrastructure;
using Valdano.DradaRio.Interface.NativeInterfaces.Geometry.Geometrics;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.TechnologyUtility.WorkStepLogic;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter;
using System.Collections.Generic;
using System.Linq;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel
{
    /// <summary>
    /// Class to update the tool types of a <see cref="TcCADBendFeature"/> in the PropertyPanel.
    /// </summary>
    internal class TcToolTypesUpdater
    {
        public TsToolTypeDataContainer UpdateUpperAndLowerToolLists(
            TcCADBendFeature cadFeature, TcCADPart cadPart, TiBendTechnologyProvider bendToolProvider)
        {
            var upperTools = new List<string>();
            var lowerTools = new List<string>();
            var upperToolCategories = new List<string>();
            var lowerToolCategories = new List<string>();

            // Features in any other work step get a container of four empty lists, with no lookup
            // and no error report.
            if (cadFeature.WorkStep == TeWorkStep.BendProcessing)
            {
                // Unlike the other exits, this returns the default struct, whose four lists are
                // null rather than empty.
                if (string.IsNullOrEmpty(cadFeature.StrBendingType) || string.IsNullOrEmpty(cadFeature.StrBendingMethod))
                    return new TsToolTypeDataContainer();

                // Without a part no lookup runs, so both tool lists stay empty and both errors
                // below are reported.
                if (cadPart != null)
                {
                    var flangeLengths =
                        TcFlangeLengthCalculator.CalculateFlangeLengthsForBendFeature(cadPart, cadFeature).ToList();
                    var flangeLengthsInnerContours =
                        TcFlangeLengthCalculator.CalculateFlangeLengthsForBendFeatureWithInnerContours(
                            cadPart, cadFeature).ToList();
                    // Inner contours count when any inner length differs from zero by more than
                    // 1e-6, negatives included. Only values above 1e-6 are appended, and Except
                    // also drops duplicates: inner lengths 0, 5, 5, 12 give true and append 5 and
                    // 12 once.
                    var considerInnerContours = flangeLengthsInnerContours.Count(t => System.Math.Abs(t) > 1e-6) > 0;
                    flangeLengths.AddRange(flangeLengthsInnerContours.Except(flangeLengthsInnerContours.Where(t => t <= 1e-6)));

                    // Applied to the feature before the provider is queried for tools.
                    TcCADBendFeatureExtensionForToolType.SetBendingMethodsForFeature(cadFeature, bendToolProvider);

                    bool activateToolFiltering;
                    TcComponentRegistry.Instance
                        .GetRegisteredComponent<TiApplicationSettingsManager>()
                        .TryGetValue("Bend.ToolingPlan.EnableToolFiltering", out activateToolFiltering);

                    var flangeLength = 0.0;
                    // With no flange lengths the minimum stays 0.0, because Min would throw on an
                    // empty sequence.
                    if (flangeLengths.Any())
                    {
                        flangeLength = flangeLengths.Min();
                    }

                    // Sum of all flange lengths plus (radius + thickness) times the included
                    // angle. Flanges 20 and 30, radius 1, thickness 2 and angle 1.5 give 50 + 3 ×
                    // 1.5 = 54.5, with flangeLength 20.
                    var lengthOfBendZone = (flangeLengths.Sum() 
                        + (cadFeature.BendRadius.Value + cadPart.GetThickness().Value) * cadFeature.SheetMetalBend.GetBendIncludedAngle());
                    try
                    {
                        var resource = GetToolsData(cadFeature, cadPart, bendToolProvider, flangeLength, considerInnerContours,
                                                           activateToolFiltering, lengthOfBendZone);

                        // Each list is replaced only when the provider returns it, so a null
                        // result leaves that list empty.
                        if (resource.UpperToolCategories != null)
                        {
                            upperToolCategories = resource.UpperToolCategories.ToList();
                        }
                        if (resource.LowerToolCategories != null)
                        {
                            lowerToolCategories = resource.LowerToolCategories.ToList();
                        }
                        if (resource.UpperToolTypes != null)
                        {
                            upperTools = resource.UpperToolTypes.ToList();
                        }
                        if (resource.LowerToolTypes != null)
                        {
                            lowerTools = resource.LowerToolTypes.ToList();
                        }
                    }
                    catch (System.InvalidOperationException ioe)
                    {
                        // These two exception types, including their subclasses, are reported as
                        // status instead of escaping. Lists not yet assigned stay empty, so the
                        // checks below still report missing tools.
                        TcMessageUtility.ReportStatus(ioe);
                    }
                    catch (System.ArgumentException ae)
                    {
                        TcMessageUtility.ReportStatus(ae);
                    }
                }

                // The two checks run separately, so missing upper tools, missing lower tools or
                // both can be reported.
                if (!upperTools.Any())
                {
                    TcMessageUtility.ReportStatus(23311070, TeMessageType.Error);
                }

                if (!lowerTools.Any())
                { 
                    TcMessageUtility.ReportStatus(23311069, TeMessageType.Error);
                }
            }

            return new TsToolTypeDataContainer(upperTools, lowerTools, upperToolCategories, lowerToolCategories);
        }

        /// <summary>
        /// Forwards the bending method before the bending type, followed by inner radius, joggle
        /// height, included angle, material name, thickness, maximum tensile strength, feature
        /// length and the values computed by the caller.
        /// </summary>
        private static TsToolsData GetToolsData(
            TcCADBendFeature cadFeature, TcCADPart cadPart, TiBendTechnologyProvider bendToolProvider, double flangeLength,
                                                          bool considerInnerContours, bool activateToolFiltering, double lengthOfBendZone)
        {
            return
                bendToolProvider.GetToolsData(cadFeature.StrBendingMethod,
                    cadFeature.StrBendingType, 
                                                       TcCADBendFeatureExtensionForToolType.GetBendInnerRadius(cadFeature), 
                                                       cadFeature.SheetMetalBend.GetJoggleHeight(), 
                                                       cadFeature.SheetMetalBend.GetBendIncludedAngle(),
                                                       cadPart.Material.Name,
                                                       cadPart.Material.Thickness.Value, 
                                                       cadPart.Material.TensileStrengthMax, 
                                                       cadFeature.Length.Value,
                                                       flangeLength, considerInnerContours, activateToolFiltering, lengthOfBendZone);
        }
    }


    /// <summary>
    /// Container struct for containing the tool type lists and the tool category lists.
    /// </summary>
    internal struct TsToolTypeDataContainer
    {
        /// <summary>
        /// Chaining to this() zero-initialises the struct first, which C# requires before
        /// auto-property setters may run in a struct constructor.
        /// </summary>
        public TsToolTypeDataContainer(IEnumerable<string> upperToolTypes, IEnumerable<string> lowerToolTypes,
            IEnumerable<string> upperToolCategories, IEnumerable<string> lowerToolCategories)
        :this()
        {
            UpperToolTypes = upperToolTypes;
            LowerToolTypes = lowerToolTypes;
            UpperToolCategories = upperToolCategories;
            LowerToolCategories = lowerToolCategories;
        }

        /// <summary>
        /// All four properties are null on a default instance, such as the one returned for a
        /// feature without bending type or method.
        /// </summary>
        public IEnumerable<string> UpperToolCategories { get; private set; }

        public IEnumerable<string> LowerToolCategories { get; private set; }

        public IEnumerable<string> UpperToolTypes { get; private set; }

        public IEnumerable<string> LowerToolTypes { get; private set; }
    }
}
