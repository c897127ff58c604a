/*
 * Drives the property panel for whatever process data objects are currently selected. On each
 * selection change it picks the objects to show, asks a handler for the first of them how to
 * present them, builds one property context per object, and decides whether a shared set of
 * quality attributes can be shown. Edits made in the panel come back through an event aggregator
 * that Initialize creates. They go to the handler's update strategy, or, for tool type and
 * category properties, become tasks queued for the selected CAD features. PdmObjects and
 * PropertyContexts are always set or cleared together, and PDMProperties reads them.
 */
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign.PropertyPanel;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
using Valdano.DradaRio.BoostDesign.CADValidator;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.DocumentManagement;
using System.Linq;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign
{
    public class TcPropertyPageViewModel : TcPropertyPageViewModelBase
    {
        /// <summary>
        /// Built in the constructor from the same interaction resource manager and task factory. It
        /// supplies the handler both for showing a selection and for applying edits, and in both
        /// cases the handler is chosen from the first object.
        /// </summary>
        private readonly TcPropertyPageHandlerLocator mPropertyPageHandlerLocator;
        /// <summary>
        /// Replaced on every Initialize. The previous instance is cleaned up first, so only one
        /// aggregator forwards property changes at a time.
        /// </summary>
        private TcPropertyPageEventAggregator mEventAggregator;
        /// <summary>
        /// Kept so that ApplyToolCategory can queue tool group and tool category tasks.
        /// </summary>
        private TiTaskFactory mTaskFactory;

        public TcPropertyPageViewModel(TiInteractionResourceManager interactionResourceManager, TiTaskFactory taskFactory) : base(interactionResourceManager)
        {
            mTaskFactory = taskFactory;
            mPropertyPageHandlerLocator = new TcPropertyPageHandlerLocator(InteractionResourceManager, taskFactory);
            // This subscription lasts from construction until Cleanup. Deactivate does not remove
            // it.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiLocalizationManager>().CultureChanged += RefreshPropertyPageEvent;
        }

        public override void Activate()
        {
            // Removing the handler before adding it keeps repeated Activate calls from attaching
            // it twice. Without this, the panel-hiding handler would run more than once per
            // selection change.
            InteractionResourceManager.SelectionManager.SpaceClaimSelectionChanged -= OnSpaceClaimSelectionChanged;
            InteractionResourceManager.SelectionManager.SpaceClaimSelectionChanged += OnSpaceClaimSelectionChanged;
            // Initialize runs before the base activation, so the aggregator exists before the base
            // class starts reacting to selection.
            Initialize();
            base.Activate();
        }

        public override void Deactivate()
        {
            InteractionResourceManager.SelectionManager.SpaceClaimSelectionChanged -= OnSpaceClaimSelectionChanged;
            // This releases the aggregator, so panel edits are no longer routed while the view
            // model is inactive.
            Uninitialize();

            base.Deactivate();
        }

        public override void Cleanup()
        {
            // Listeners are notified before the culture subscription and the aggregator are
            // released.
            InvokePdmObjectSelectionChanged(new EventArgs());

            TcComponentRegistry.Instance.GetRegisteredComponent<TiLocalizationManager>().CultureChanged -= RefreshPropertyPageEvent;
            Uninitialize();

            base.Cleanup();
        }

        public override ICustomTypeDescriptor[] PDMProperties
        {
            // Descriptors are produced only when both the object list and the contexts are
            // present. If either is null the property is null, which is the case after an empty
            // selection or a refresh.
            get => PdmObjects != null && PropertyContexts != null ? TcPropertyPageSelectionHelper.GetCustomDescriptors(PdmObjects.ToArray(),
                    PropertyContexts) : null;
        }

        protected override void Initialize()
        {
            var propertyPageManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiPropertyPageManager>();
            if (mEventAggregator != null)
            {
                // Cleaning up the old aggregator stops it from calling
                // OnMultiplePdmPropertyValueChanged alongside the new one.
                mEventAggregator.Cleanup();
            }
            mEventAggregator = new TcPropertyPageEventAggregator(propertyPageManager,
                InteractionResourceManager.SelectionManager, OnMultiplePdmPropertyValueChanged);

            base.Initialize();
        }

        protected override void Uninitialize()
        {
            if (mEventAggregator != null)
            {
                mEventAggregator.Cleanup();
            }

            base.Uninitialize();
        }

        protected override void OnSelectionChanged(object sender, TcSelectionEventArgs eventArgs)
        {
            // Quality attributes are cleared up front. They are set again only when the whole
            // selection shares a compatible attribute type.
            QualityAttributes = null;
            // Events without selection manager data leave all panel state untouched.
            if (eventArgs.SelectionManagerEventData != null)
            {
                // The shared property state container is reset before the new selection is
                // evaluated.
                TcPropertyStateContainer.Instance.Initialize();
                var selectedPdm = InteractionResourceManager.GetSelectedObjects().ToList();
                if (selectedPdm.Count > 0)
                {
                    TcPropertyPageUtility.SetCustomPanelVisibility(true);
                    var pdmObjOnTime = TcPropertyPageSelectionHelper.GetPDMToSelect(selectedPdm, out var isRefreshInvoked).ToList();
                    // When the helper reports that a refresh was invoked, the panel is emptied and
                    // listeners are notified. The method then returns without choosing a handler.
                    if (isRefreshInvoked)
                    {
                        PdmObjects = null;
                        PropertyContexts = null;
                        TcPropertyPageUtility.UpdateStatusBarMessage(String.Empty);
                        InvokePdmObjectSelectionChanged(new EventArgs());
                        return;
                    }

                    SelectedPdmObject = pdmObjOnTime.FirstOrDefault();
                    if (SelectedPdmObject != null)
                    {
                        // Collects the attribute of each object that has one with a mandatory
                        // specification. Objects without such an attribute are dropped, which
                        // makes the count check below fail.
                        var qualityAttributesColl =
                                pdmObjOnTime.Where(pdmObject => pdmObject.QualityAttribute != null
                                    && pdmObject.QualityAttribute.MandatoryAttributeSpecification != null)
                                    .Select(pdmObject => pdmObject.QualityAttribute).ToList();
                        // Attributes are shown only if every object supplied one. For example, 3
                        // objects but only 2 qualifying attributes means no quality attributes are
                        // shown.
                        if (qualityAttributesColl.Count == pdmObjOnTime.Count)
                        {
                            var firstAttribute = qualityAttributesColl.First();
                            var expectedTypeName = qualityAttributesColl.First().GetType().Name;
                            // Checks whether any attribute's runtime type name differs from the
                            // first one's. If all names match, the else branch sets the attributes
                            // directly.
                            if (qualityAttributesColl.Select(attribute => attribute.GetType().Name).ToList().Except(new List<string> { expectedTypeName }).Any())
                            {
                                // With mixed types, every attribute must have a base type and all
                                // base type names must match. For example, types A and B both
                                // deriving from Base qualify. A deriving from Base and C deriving
                                // from Other do not, so QualityAttributes stays null.
                                var baseTypeNames = qualityAttributesColl.Select(attribute => attribute.GetType().BaseType).Where(bt => bt != null).Select(bt => bt.Name).ToList();
                                if (baseTypeNames.Count == qualityAttributesColl.Count
                                    && baseTypeNames.All(x => x == baseTypeNames.First()))
                                {
                                    SetQualityAttributes(firstAttribute, qualityAttributesColl);
                                }
                            }
                            else
                            {
                                SetQualityAttributes(firstAttribute, qualityAttributesColl);
                            }
                        }
                    }
                    // Runs whether or not quality attributes were set. The full list is passed so
                    // its count can decide read-only handling for multiple selections.
                    ShowPropertiesOfSelectedFeatures(pdmObjOnTime.ToArray(), eventArgs);
                }
                else
                {
                    // An empty selection clears every piece of shown state and hides the custom
                    // panel.
                    SelectedPdmObject = null;
                    PdmObjects = null;
                    PropertyContexts = null;
                    QualityAttributes = null;
                    TcPropertyPageUtility.UpdateStatusBarMessage(String.Empty);
                    TcPropertyPageUtility.SetCustomPanelVisibility(false);
                }
                // Reached from both the non-empty and empty branches, but not after the refresh
                // early return, which already notified.
                InvokePdmObjectSelectionChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Hides the custom panel on every selection change from the host. OnSelectionChanged shows
        /// it again when the resulting selection is not empty.
        /// </summary>
        private static void OnSpaceClaimSelectionChanged(object sender, TcSelectionEventArgs e)
        {
            TcPropertyPageUtility.SetCustomPanelVisibility(false);
        }

        private void SetQualityAttributes(TiHasQualityAttribute qualityAttribute, List<TiHasQualityAttribute> qualityAttributes)
        {
            // Only the first attribute's specification is checked. If it has no entries,
            // QualityAttributes keeps the null set at the start of OnSelectionChanged.
            if (qualityAttribute.AttributeSpecification.Any())
            {
                QualityAttributes = qualityAttributes;
            }
        }

        /// <summary>
        /// Pairs each property state with the object at the same index. The context array has one
        /// slot per state, so states beyond the number of objects leave null entries. For example,
        /// 3 states and 2 objects give contexts [c0, c1, null].
        /// </summary>
        private bool ShowPropertiesOf(TcPDMObject[] pdmObjects, Dictionary<string, TcPropertySpecification>[] propertyStates, int multipleSelectedEntitiesCount)
        {
            TcExceptionUtility.CheckObjectArgumentIsNotNull(pdmObjects, "pdmObjects");
            TcExceptionUtility.CheckObjectArgumentIsNotNull(propertyStates, "propertyStates");

            var contexts = new TcPropertyContext[propertyStates.Length];
            var counter = 0;
            foreach (var propertyState in propertyStates.AsEnumerable())
            {
                if (pdmObjects.Length > counter)
                {
                    if (propertyState != null)
                    {
                        // When more than one entity was selected, objects whose direct base type
                        // is not TcCADFeature get read-only property states. Objects deriving
                        // directly from TcCADFeature stay editable.
                        if (multipleSelectedEntitiesCount > 1 && typeof(TcCADFeature) != pdmObjects[counter].GetType().BaseType)
                        {
                            TcPropertyPageUtility.SetPropertyStatesAsReadOnly(propertyState);
                        }
                        contexts[counter] = new TcPropertyContext(pdmObjects[counter], propertyState, true);
                    }
                    else
                    {
                        // A missing state still yields a context for the object, with an empty
                        // dictionary and the flag set to false.
                        contexts[counter] = new TcPropertyContext(pdmObjects[counter],
                            new Dictionary<string, TcPropertySpecification>(), false);
                    }
                }
                counter++;
            }
            // A new collection is assigned rather than the existing one being modified. Contexts
            // are assigned right after, so both describe the same objects.
            PdmObjects = new Collection<TcPDMObject>();
            pdmObjects.ToList().ForEach(o=> PdmObjects.Add(o));
            PropertyContexts = contexts;
            return true;
        }

        private void UpdateToolTypes(TcPropertyChangedEventArgs e)
        {
            // Only the one value matching the edited property is filled in. The other three stay
            // null when passed to ApplyToolCategory.
            string upperToolCategory = null, lowerToolCategory = null, upperToolType = null, lowerToolType = null;

            // Only edits whose first object is a CAD feature are handled. The property names below
            // are taken from that feature.
            if (!(e.PDMObjects.FirstOrDefault() is TcCADFeature cadFeature))
                return;

            var propertyName = e.PropertyInfo.Name;

            if (propertyName == nameof(cadFeature.UpperToolType))
            {
                upperToolType = e.NewValue.ToString();
                ApplyToolCategory(nameof(cadFeature.UpperToolType), upperToolType, lowerToolType, upperToolCategory, lowerToolCategory);
            }
            else if (propertyName == nameof(cadFeature.LowerToolType))
            {
                lowerToolType = e.NewValue.ToString();
                ApplyToolCategory(nameof(cadFeature.LowerToolType), upperToolType, lowerToolType, upperToolCategory, lowerToolCategory);
            }
            else if (propertyName == nameof(cadFeature.UpperToolCategory))
            {
                upperToolCategory = e.NewValue.ToString();
                ApplyToolCategory(nameof(cadFeature.UpperToolCategory), upperToolType, lowerToolType, upperToolCategory, lowerToolCategory);
            }
            else if (propertyName == nameof(cadFeature.LowerToolCategory))
            {
                lowerToolCategory = e.NewValue.ToString();
                ApplyToolCategory(nameof(cadFeature.LowerToolCategory), upperToolType, lowerToolType, upperToolCategory, lowerToolCategory);
            }
        }

        private void ShowPropertiesOfSelectedFeatures(IEnumerable<TcPDMObject> selectedDocObjCollection, TcSelectionEventArgs eventArgs)
        {
            if (eventArgs.SelectionManagerEventData != null)
            {
                if (selectedDocObjCollection != null)
                {
                    // Both the handler and the page context come from the first object only. The
                    // whole collection is still given to the strategy choice and counted for
                    // read-only handling.
                    var handler = mPropertyPageHandlerLocator.GetPropertyPageHandler(selectedDocObjCollection.First());
                    if (handler != null)
                    {
                        var showStrategy = handler.GetShowStrategy(selectedDocObjCollection, eventArgs);
                        // With no strategy, PdmObjects and PropertyContexts keep whatever they
                        // held before. Only a missing handler or a null collection clears them.
                        if (showStrategy != null)
                        {
                            TsPropertyPageContext pageContext = showStrategy.ShowPropertyof(selectedDocObjCollection.First());
                            ShowPropertiesOf(pageContext.PdmObjects.ToArray(), pageContext.PropertyStatesCollection.ToArray(), selectedDocObjCollection.Count());
                        }
                    }
                    else
                    {
                        PdmObjects = null;
                        PropertyContexts = null;
                    }
                }
                else
                {
                    PdmObjects = null;
                    PropertyContexts = null;
                }
            }
        }

        private void OnMultiplePdmPropertyValueChanged(object sender, TcPropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyInfo.Name;
            // The edited property name is recorded before any handler lookup, so it is updated
            // even when no handler is found.
            LastSelectedPropertyName = e.PropertyInfo.Name;
            var handler = mPropertyPageHandlerLocator.GetPropertyPageHandler(e.PDMObjects.FirstOrDefault());
            if (handler != null)
            {
                // A property without its own update strategy falls back to UpdateToolTypes, which
                // acts only on the four tool type and category properties.
                var updateStrategy = handler.GetUpdateStrategy(propertyName);
                if (updateStrategy != null)
                {
                    updateStrategy.UpdateValue(e);
                }
                else
                {
                    UpdateToolTypes(e);
                }
                // The root part document is marked modified only when a handler exists. This
                // happens whether the strategy or the fallback ran.
                TcDocumentHelper.SetDocumentModified(InteractionResourceManager.DataScope.RootPartUri);
            }
        }

        private void ApplyToolCategory(string changedPropertyType, string upperToolType, string lowerToolType,
                                        string upperToolCategory, string lowerToolCategory)
        {
            // Without an active host window, no selection is read and no task is queued.
            if (SpaceClaim.Api.V16.Window.ActiveWindow == null)
            {
                return;
            }
            try
            {
                var selectedPdms = InteractionResourceManager.GetSelectedObjects();
                // Returns when all four values are null. An empty string from the new value passes
                // this check, but no task is queued for it below.
                if (upperToolType == null && lowerToolType == null && upperToolCategory == null && lowerToolCategory == null)
                {
                    return;
                }

                var selectedCADFeatures = selectedPdms.Where(pdmObject => pdmObject is TcCADFeature)
                                                   .Select(pdmObject => pdmObject as TcCADFeature).ToList();
                var cadFeaturesForToolGroupUpdate = new List<TcCADFeature>();

                // A feature is queued if any of its four values differs from the passed ones,
                // where unset values are null. For example, after an upper tool type edit, a
                // feature with a non-null lower tool type differs from null and is included.
                // "BendSteps" adds features whose four values all match.
                foreach (var cadFeature in selectedCADFeatures)
                {
                    if (cadFeature.UpperToolType != upperToolType)
                        cadFeaturesForToolGroupUpdate.Add(cadFeature);
                    else if (cadFeature.LowerToolType != lowerToolType)
                        cadFeaturesForToolGroupUpdate.Add(cadFeature);
                    else if (cadFeature.UpperToolCategory != upperToolCategory)
                        cadFeaturesForToolGroupUpdate.Add(cadFeature);
                    else if (cadFeature.LowerToolCategory != lowerToolCategory)
                        cadFeaturesForToolGroupUpdate.Add(cadFeature);
                    else if (changedPropertyType == "BendSteps")
                        cadFeaturesForToolGroupUpdate.Add(cadFeature);
                }


                // No task is created when every selected CAD feature already matches.
                if (cadFeaturesForToolGroupUpdate.Any())                
                {
                    var filterToUpdate = new TcCADToolTypesTaskParam(null, cadFeaturesForToolGroupUpdate)
                    {
                        UpperToolType = upperToolType,
                        LowerToolType = lowerToolType,
                        UpperToolCategory = upperToolCategory,
                        LowerToolCategory = lowerToolCategory,
                        PDMPropertyValueType = changedPropertyType
                    };

                    // One task is queued for each non-empty value, all sharing the same parameter
                    // object. When called from UpdateToolTypes only one value is set, so at most
                    // one task is queued.
                    if (!string.IsNullOrEmpty(filterToUpdate.LowerToolType))
                    {
                        TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(CADTaskNames
                            .SolutionForLowerToolGroupNotAssigned)
                        , filterToUpdate, mTaskFactory);
                    }

                    if (!string.IsNullOrEmpty(filterToUpdate.UpperToolType))
                    {
                        TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification(CADTaskNames
                            .SolutionForUpperToolGroupNotAssigned)
                        , filterToUpdate, mTaskFactory);
                    }

                    if (!string.IsNullOrEmpty(filterToUpdate.UpperToolCategory))
                    {
                        TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification("Provide_Upper_Tool_Categories_Task")
                        , filterToUpdate, mTaskFactory);
                    }

                    if (!string.IsNullOrEmpty(filterToUpdate.LowerToolCategory))
                    {
                        TcPropertyPageUtility.CreateAndQueueTask(new TcTaskTypeIdentification("Provide_Lower_Tool_Categories_Task")
                        , filterToUpdate, mTaskFactory);
                    }
                }
            }
            catch (TcCADValidatorException e)
            {
                // Validator failures are logged and reported to the user instead of being thrown.
                // Any other exception type propagates to the caller.
                TcLogger.LogMessage(e);
                TcMessageUtility.ReportStatus(e);
            }
        }        
    }
}
