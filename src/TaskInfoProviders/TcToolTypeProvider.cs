using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;
using Valdano.DradaRio.DesignInfrastructure;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Units;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign.TaskInfoProviders
{
    /// <summary>
    /// Contains methods to initialize tools and tool categories
    /// </summary>
    public abstract class TcToolTypeProvider : TiUserTaskInfoProvider, ICloneable
    {
        /// <summary>
        /// Occurs when a pdm attribute associated with the setting of the datasource is changed within the UI.
        /// </summary>
        public event EventHandler<EventArgs> DataSourceChanged;

        /// <summary>
        /// Gets the task type identification.
        /// </summary>
        public TcTaskTypeIdentification TaskTypeId { get; protected set; }

        /// <summary>
        /// Gets the type of the user input.
        /// </summary>
        public TeTaskUserInputType UserInputType { get; protected set; }

        /// <summary>
        /// Creates a shallow copy
        /// </summary>
        /// <returns>shallow copy</returns>
        public object Clone()
        {
            // MemberwiseClone copies field values only, so the clone and the original share the
            // DataSourceChanged subscribers and the task type id.
            return MemberwiseClone();
        }

        /// <summary>
        /// Returns the data source.
        /// </summary>
        /// <param name="problemContext">Task parameter.</param>
        public abstract IEnumerable<string> GetSolutionDataSource(TcTaskParam problemContext);

        /// <summary>
        /// Returns the selected value.
        /// </summary>
        /// <param name="problemContext">Task parameter.</param>
        public abstract string GetSelectedUserInput(TcTaskParam problemContext);

        /// <summary>
        /// Prepares the parameter based on the taskparameter and a selected value.
        /// </summary>
        /// <remarks>Task parameter.</remarks>
        /// <param name="problemTaskParam">Task parameter for the task to be performed.</param>
        /// <param name="selectedValue">Selected tool.</param>
        public abstract TcTaskParam PrepareSolutionParam(TcTaskParam problemTaskParam, string selectedValue);

        /// <summary>
        /// Gets the cad bend feature
        /// </summary>
        /// <param name="problemContext">The problem context.</param>
        protected static TcCADBendFeature GetCadBendFeature(TcTaskParam problemContext)
        {
            // The cast throws InvalidCastException if the context is not a tool types task
            // parameter; the caller must always pass one.
            var bendTask = (TcCADToolTypesTaskParam)problemContext;

            // Only the first feature of the list is used; an empty list, or a first entry that is
            // not a bend feature, yields null.
            return bendTask.CADFeatureList.FirstOrDefault() as TcCADBendFeature;
        }

        /// <summary>
        /// Gets the tool category for the given tool
        /// </summary>
        /// <param name="selectedValue">Selected value.</param>
        protected static string GetToolCategory(string selectedValue)
        {
            // The result is never null, so callers can assign it directly to the task's category.
            string result = string.Empty;
            var provider = TcRIPServiceLocator.GetRIPService<TiBendTechnologyProvider>();
            // Only the first tool with this type name decides the category; if the name matches no
            // tool, the category stays empty.
            var tool = provider.GetToolsByToolTypename(selectedValue).FirstOrDefault();
            if (tool != null)
            {
                result = tool.ToolCategory.Name;
            }

            // A null category name is turned into an empty string here as well.
            return !string.IsNullOrEmpty(result) ? result : string.Empty;
        }

        /// <summary>
        /// Returns the Solution datasource.
        /// </summary>
        /// <param name="problemContext">The problem context.</param>
        /// <param name="cadBendFeature">The cad bend feature.</param>
        /// <param name="toolType">Type of the tool.</param>
        protected static IEnumerable<string> GetSolutionDataSource(TcTaskParam problemContext, TcCADBendFeature cadBendFeature, TeToolType toolType)
        {
            var cadBendFeaturetaskParam = (TcCADToolTypesTaskParam)problemContext;
            // A bend passed in by the caller wins over the one found in the task parameter.
            cadBendFeature = cadBendFeature ?? cadBendFeaturetaskParam.CADFeatureList.FirstOrDefault() as TcCADBendFeature;
            // Without a bending type, a bending method and the sheet metal bend, the tool query
            // cannot be built, so null is returned, which is not the same as an empty list;
            // callers treat null as nothing to add.
            if (cadBendFeature == null || string.IsNullOrEmpty(cadBendFeature.StrBendingType) ||
                string.IsNullOrEmpty(cadBendFeature.StrBendingMethod) || cadBendFeature.SheetMetalBend == null)
            {
                return null;
            }

            // The part comes from the active document's data session, not from the task parameter,
            // so a document must be open when this runs.
            var cadPart = GetCadPart();

            var flanges = TcFlangeLengthCalculator.CalculateFlangeLengthsForBendFeature(cadPart, cadBendFeature).ToList();
            var innerContours = TcFlangeLengthCalculator.CalculateFlangeLengthsForBendFeatureWithInnerContours(cadPart, cadBendFeature).ToList();
            // A contour only counts as present when its length is more than 1e-6 in either
            // direction, which absorbs rounding noise near zero.
            var isInnerContourAvailable = innerContours.Any(t => Math.Abs(t) > 0.000001);
            // Only inner contour lengths above 1e-6 join the flanges. Except also drops duplicate
            // values, so two inner contours of equal length add just one entry.
            flanges.AddRange(innerContours.Except(innerContours.Where(t => t <= 0.000001)));

            // This check guards flanges.Min() below, which throws on an empty sequence.
            if (!flanges.Any())
            {
                return Enumerable.Empty<string>();
            }

            // Flange lengths plus the arc length (radius + thickness) * angle. For example,
            // flanges of 20 and 30, radius 1, thickness 2 and an angle of 1.5 give 50 + 3 * 1.5 =
            // 54.5.
            var estimatedBendWidth = flanges.Sum() + (((TcUnitBase)cadBendFeature.BendRadius).Value + ((TcUnitBase)cadPart.GetThickness()).Value) * cadBendFeature.SheetMetalBend.GetBendIncludedAngle();

            bool enableToolFiltering = false;
            // If the setting is missing, TryGetValue leaves the value false and filtering stays
            // off.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue("Bend.ToolingPlan.EnableToolFiltering", out enableToolFiltering);

            // Category requests map to the plain upper or lower type, since the provider is
            // queried by type and the category is read from each tool afterwards.
            TeToolType type = TeToolType.UPPER;
            if (toolType == TeToolType.UPPER || toolType == TeToolType.UPPERCATEGORY)
            {
                type = TeToolType.UPPER;
            }

            if (toolType == TeToolType.LOWER || toolType == TeToolType.LOWERCATEGORY)
            {
                type = TeToolType.LOWER;
            }

            var toolTypes = TcBendTechnologyProviderFactory
                .GetBendToolProvider(cadBendFeaturetaskParam.ToolListFilterName)
                .GetToolTypes(type,
                    cadBendFeature.StrBendingMethod,
                    cadBendFeature.StrBendingType,
                    cadBendFeature.GetBendInnerRadius(),
                    cadBendFeature.SheetMetalBend.GetJoggleHeight(),
                    cadBendFeature.SheetMetalBend.GetBendIncludedAngle(),
                    cadPart.Material.Name,
                    ((TcUnitBase)cadPart.Material.Thickness).Value,
                    cadPart.Material.TensileStrengthMax,
                    ((TcUnitBase)cadBendFeature.Length).Value,
                    flanges.Min(),
                    isInnerContourAvailable,
                    enableToolFiltering,
                    estimatedBendWidth).ToList();

            // Several tools can share one category, so Distinct keeps each category name once.
            if (toolType == TeToolType.LOWERCATEGORY || toolType == TeToolType.UPPERCATEGORY)
            {
                return toolTypes.Select(t => t.ToolCategory.Name).Distinct();
            }

            return toolTypes.Select(t => t.Name).Distinct();
        }

        /// <summary>
        /// Observes the run-time changes on datasource.
        /// </summary>
        protected void ObserveDataSourceChange()
        {
            //checks activedocument for null, as this method is called when no document is open and window is closed
            var document = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;
            if (document != null)
            {
                // This overload passes the default technology context, while GetCadPart uses the
                // one without it.
                var dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().GetDataSession(document.Uri, default(TeTechnologyContext));
                var viewmodel = dataSession.ViewModelRepository.GetViewModel<TcPropertyPageViewModel>();
                // Every call adds a new handler and none is ever removed, so callers must call
                // this only once per instance or events will be raised more than once.
                viewmodel.PDMObjectValueChanged += (sender, args) =>
                {
                    var eventArgs = args as TcPropertyChangedEventArgs;
                    TcCADFeature cadbendFeature = null;
                    if (eventArgs != null)
                    {
                        cadbendFeature = eventArgs.PDMObjects.FirstOrDefault() as TcCADFeature;
                    }

                    // Only changes to BendMethod on a CAD feature raise DataSourceChanged, because
                    // the bending method is one of the inputs that filter the list.
                    if (cadbendFeature != null && eventArgs.PropertyInfo.Name == "BendMethod" && DataSourceChanged != null)
                    {
                        DataSourceChanged(sender, args);
                    }
                };
            }
        }

        /// <summary>
        /// Gets the CAD part
        /// </summary>
        private static TcCADPart GetCadPart()
        {
            var document = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;
            // ActiveDocument is not checked for null here, unlike in ObserveDataSourceChange, so
            // an open document is a precondition.
            var dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().GetDataSession(document.Uri);
            TcCADPart cadPart = null;
            if (dataSession != null)
            {
                cadPart = dataSession.InteractionResourceManager.DataScope.GetPDMObject<TcCADPart>();
            }

            return cadPart;
        }
    }
}
