// Replacement for the maker's platform (Valdano.DradaRio.AppFW.UIFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using TiViewModel = Valdano.DradaRio.CoreComponents.Interface.MVVM.TiViewModel;
using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.AppFW.UIFramework
{
    public enum TeContatinerContext
    {
        PropertyPanel,
        Bend,
        cApplicationSettingsPropertiesContext,
        // The part's and the bend feature's property states are asked for under these names too.
        CADContainer = Bend,
        TC_INSTANCEVIEW = PropertyPanel,
        cFeatureContext = Bend,
        cPartPropertiesContext = PropertyPanel
    }

    public enum TePanelType
    {
        Custom,
        Properties
    }

    public class TcPropertyChangedEventArgs : EventArgs
    {
        public TcPropertyChangedEventArgs(IEnumerable<TcPDMObject> pdmObjects, PropertyInfo propertyInfo, object newValue, object component)
        {
            PDMObjects = pdmObjects?.ToList() ?? new List<TcPDMObject>();
            PropertyInfo = propertyInfo;
            NewValue = newValue;
            Component = component;
        }

        public IList<TcPDMObject> PDMObjects { get; }

        public PropertyInfo PropertyInfo { get; }

        public object NewValue { get; }

        public object Component { get; }

        public bool IsVerified { get; set; } = true;
    }

    public class TcPropertySpecification
    {
        public TcPropertySpecification(string propertyName, bool readOnly)
        {
            PropertyName = propertyName;
            IsReadOnly = readOnly;
        }

        public string PropertyName { get; }

        public bool IsReadOnly { get; set; }

        public bool Visibility { get; set; }

        public IEnumerable StandardValues { get; set; }

        public bool HighlightDefaultValueInBold { get; set; }
    }

    public class TcPropertyContext
    {
        public TcPropertyContext(TcPDMObject pdmObject, Dictionary<string, TcPropertySpecification> propertySpecifications, bool isEnabled)
        {
            PDMObject = pdmObject;
            PropertySpecifications = propertySpecifications;
            IsEnabled = isEnabled;
        }

        public TcPDMObject PDMObject { get; }

        public Dictionary<string, TcPropertySpecification> PropertySpecifications { get; }

        public bool IsEnabled { get; }
    }

    public struct TsPropertyPageContext
    {
        public TsPropertyPageContext(IEnumerable<TcPDMObject> selectedObjects, IEnumerable<TcPDMObject> pdmObjects, IEnumerable<Dictionary<string, TcPropertySpecification>> propertyStatesCollection)
        {
            SelectedObjects = selectedObjects?.ToList() ?? new List<TcPDMObject>();
            PdmObjects = pdmObjects?.ToList() ?? new List<TcPDMObject>();
            PropertyStatesCollection = propertyStatesCollection?.ToList() ?? new List<Dictionary<string, TcPropertySpecification>>();
        }

        public IList<TcPDMObject> SelectedObjects { get; }

        public IList<TcPDMObject> PdmObjects { get; }

        public IList<Dictionary<string, TcPropertySpecification>> PropertyStatesCollection { get; }
    }

    /// <summary>What an update strategy tells the panel after a value change; strategies that have nothing to say return null.</summary>
    public class TcPropertyPageStrategyFeedback
    {
        public string Message { get; set; }
    }

    public interface TiPropertyPageViewModelStrategy
    {
        TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value);
    }

    public static class TcPropertyPageViewModelStrategyExtensions
    {
        /// <summary>What a show strategy shows for the object; other strategies show nothing.</summary>
        public static TsPropertyPageContext ShowPropertyof(this TiPropertyPageViewModelStrategy strategy, TcPDMObject pdmObject) =>
            strategy is TcShowValueStrategy showStrategy ? showStrategy.ShowPropertyof(pdmObject) : new TsPropertyPageContext(null, null, null);
    }

    public abstract class TcShowValueStrategy : TiPropertyPageViewModelStrategy
    {
        protected readonly TiInteractionResourceManager mIRM;
        protected readonly TiTaskFactory mTaskFactory;

        protected TcShowValueStrategy(TiInteractionResourceManager interactionResourceManager, TiTaskFactory taskFactory)
        {
            mIRM = interactionResourceManager;
            mTaskFactory = taskFactory;
        }

        /// <summary>A show strategy changes nothing.</summary>
        public virtual TcPropertyPageStrategyFeedback UpdateValue(TcPropertyChangedEventArgs value) => null;

        public abstract TsPropertyPageContext ShowPropertyof(TcPDMObject pdmObject);
    }

    public interface TiPropertyPageHandler
    {
        TiPropertyPageViewModelStrategy GetUpdateStrategy(string propertyName);

        TiPropertyPageViewModelStrategy GetShowStrategy(IEnumerable<TcPDMObject> selectedDocObjCollection, TcSelectionEventArgs eventArgs);

        TcPDMObject SelectedPdmObject { get; set; }

        bool IsPdmChanged { get; set; }
    }

    public interface TiPropertyPageManager
    {
        event EventHandler<TcPropertyChangedEventArgs> OnSetValue;

        event EventHandler PropertyPageRefreshed;

        void SetValue(TcPropertyChangedEventArgs args);

        void RefreshPropertyPage();
    }

    /// <summary>The panel's side: a value set in the panel is passed on to the listeners.</summary>
    public class TcPropertyPageManager : TiPropertyPageManager
    {
        public event EventHandler<TcPropertyChangedEventArgs> OnSetValue;

        public event EventHandler PropertyPageRefreshed;

        public void SetValue(TcPropertyChangedEventArgs args) => OnSetValue?.Invoke(this, args);

        public void RefreshPropertyPage() => PropertyPageRefreshed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Shows the properties of a group of PDM objects of one type: those their contexts make visible.</summary>
    public class TcPDMObjectTypeDescriptor : CustomTypeDescriptor
    {
        public TcPDMObjectTypeDescriptor(TcPDMObject[] pdmObjects, TcPropertyContext[] propertyContexts)
            : base(pdmObjects.Length > 0 ? TypeDescriptor.GetProvider(pdmObjects[0]).GetTypeDescriptor(pdmObjects[0]) : null)
        {
            PdmObjects = pdmObjects;
            PropertyContexts = propertyContexts;
        }

        public TcPDMObject[] PdmObjects { get; }

        public TcPropertyContext[] PropertyContexts { get; }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var specifications = PropertyContexts.FirstOrDefault()?.PropertySpecifications ?? new Dictionary<string, TcPropertySpecification>();
            var shown = base.GetProperties(attributes).Cast<PropertyDescriptor>()
                .Where(p => specifications.TryGetValue(p.Name, out var specification) && specification.Visibility);
            return new PropertyDescriptorCollection(shown.ToArray());
        }

        public override PropertyDescriptorCollection GetProperties() => GetProperties(null);
    }

    public class TcPanelContent
    {
        public TcPanelContent(TePanelType panelType)
        {
            PanelType = panelType;
        }

        public TePanelType PanelType { get; }

        public bool IsVisible { get; set; }
    }

    public interface TiPanelManager
    {
        TcPanelContent GetPanelContent(TePanelType panelType);
    }

    public class TcPanelManager : TiPanelManager
    {
        private readonly Dictionary<TePanelType, TcPanelContent> mPanels = new Dictionary<TePanelType, TcPanelContent>();

        public TcPanelContent GetPanelContent(TePanelType panelType)
        {
            if (!mPanels.TryGetValue(panelType, out var content))
            {
                content = new TcPanelContent(panelType);
                mPanels[panelType] = content;
            }

            return content;
        }
    }

    /// <summary>The view model of the properties panel: the selected PDM objects and the contexts telling which of their properties show.</summary>
    public abstract class TcPropertyPageViewModelBase : TiViewModel, INotifyPropertyChanged
    {
        private Collection<TcPDMObject> mPdmObjects;
        private TcPropertyContext[] mPropertyContexts;

        protected TcPropertyPageViewModelBase(TiInteractionResourceManager interactionResourceManager)
        {
            InteractionResourceManager = interactionResourceManager;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler PdmObjectSelectionChanged;

        /// <summary>Raised with the TcPropertyChangedEventArgs of each value the panel sets.</summary>
        public event EventHandler<EventArgs> PDMObjectValueChanged;

        public TiInteractionResourceManager InteractionResourceManager { get; }

        public bool IsActive { get; private set; }

        public Collection<TcPDMObject> PdmObjects
        {
            get => mPdmObjects;
            set
            {
                mPdmObjects = value;
                NotifyPropertyChanged(nameof(PdmObjects));
            }
        }

        public TcPropertyContext[] PropertyContexts
        {
            get => mPropertyContexts;
            set
            {
                mPropertyContexts = value;
                NotifyPropertyChanged(nameof(PropertyContexts));
            }
        }

        public TcPDMObject SelectedPdmObject { get; set; }

        public string LastSelectedPropertyName { get; set; }

        public List<TiHasQualityAttribute> QualityAttributes { get; set; }

        public virtual ICustomTypeDescriptor[] PDMProperties => null;

        public virtual void Activate()
        {
            IsActive = true;
        }

        public virtual void Deactivate()
        {
            IsActive = false;
        }

        public virtual void Cleanup()
        {
            IsActive = false;
        }

        protected virtual void Initialize()
        {
            var propertyPageManager = SystemFW.TcComponentRegistry.Instance.GetRegisteredComponent<TiPropertyPageManager>();
            if (propertyPageManager != null)
            {
                propertyPageManager.OnSetValue -= OnPropertyPageValueSet;
                propertyPageManager.OnSetValue += OnPropertyPageValueSet;
            }

            if (InteractionResourceManager?.SelectionManager != null)
            {
                InteractionResourceManager.SelectionManager.SelectionChanged -= OnSelectionChanged;
                InteractionResourceManager.SelectionManager.SelectionChanged += OnSelectionChanged;
            }
        }

        protected virtual void Uninitialize()
        {
            var propertyPageManager = SystemFW.TcComponentRegistry.Instance.GetRegisteredComponent<TiPropertyPageManager>();
            if (propertyPageManager != null)
            {
                propertyPageManager.OnSetValue -= OnPropertyPageValueSet;
            }

            if (InteractionResourceManager?.SelectionManager != null)
            {
                InteractionResourceManager.SelectionManager.SelectionChanged -= OnSelectionChanged;
            }
        }

        protected virtual void OnSelectionChanged(object sender, TcSelectionEventArgs eventArgs)
        {
        }

        /// <summary>The UI culture changed: the shown values are to be read again.</summary>
        protected void RefreshPropertyPageEvent(object sender, EventArgs args)
        {
            NotifyPropertyChanged(nameof(PDMProperties));
            InvokePdmObjectSelectionChanged(args);
        }

        private void OnPropertyPageValueSet(object sender, TcPropertyChangedEventArgs args) => PDMObjectValueChanged?.Invoke(this, args);

        protected void InvokePdmObjectSelectionChanged(EventArgs args) => PdmObjectSelectionChanged?.Invoke(this, args);

        protected void NotifyPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>Groups the add-in's ribbon tabs; the add-in registers it as a component.</summary>
    public class TcTabGroupManager
    {
    }

    /// <summary>Makes sure the panel components (panel manager and properties panel) are registered.</summary>
    public static class TcDradaRioPanelInitialiser
    {
        public static void Initialise()
        {
            var registry = SystemFW.TcComponentRegistry.Instance;
            if (registry.GetRegisteredComponent<TiPanelManager>() == null)
            {
                registry.RegisterInstance(new TcPanelManager());
            }

            if (registry.GetRegisteredComponent<TiPropertyPageManager>() == null)
            {
                registry.RegisterInstance(new TcPropertyPageManager());
            }
        }
    }

    /// <summary>The names of the CAD feature properties the properties panel shows; each is the property's own name.</summary>
    public static class PropertyPageConstants
    {
        public const string BendAllowance = nameof(BendAllowance);
        public const string BendAngle = nameof(BendAngle);
        public const string BendDeduction = nameof(BendDeduction);
        public const string BendMethod = nameof(BendMethod);
        public const string BendRadius = nameof(BendRadius);
        public const string BendSteps = nameof(BendSteps);
        public const string BendingType = nameof(BendingType);
        public const string FeatureProcessStatus = nameof(FeatureProcessStatus);
        public const string FormAlternativeText = nameof(FormAlternativeText);
        public const string FormBottomRadius = nameof(FormBottomRadius);
        public const string FormDiameter = nameof(FormDiameter);
        public const string FormHeight = nameof(FormHeight);
        public const string FormInnerDiameter = nameof(FormInnerDiameter);
        public const string FormLength = nameof(FormLength);
        public const string FormLength1 = nameof(FormLength1);
        public const string FormOuterDiameter = nameof(FormOuterDiameter);
        public const string FormOutline = nameof(FormOutline);
        public const string FormSpacing = nameof(FormSpacing);
        public const string FormTaperAngle = nameof(FormTaperAngle);
        public const string FormThreadsize = nameof(FormThreadsize);
        public const string FormToolId = nameof(FormToolId);
        public const string FormToolType = nameof(FormToolType);
        public const string FormTopRadius = nameof(FormTopRadius);
        public const string FormWidth = nameof(FormWidth);
        public const string FormingType = nameof(FormingType);
        public const string KFactor = nameof(KFactor);
        public const string LowerToolCategory = nameof(LowerToolCategory);
        public const string LowerToolType = nameof(LowerToolType);
        public const string ManufacturingBendDeduction = nameof(ManufacturingBendDeduction);
        public const string ManufacturingRadius = nameof(ManufacturingRadius);
        public const string OpeningAngle = nameof(OpeningAngle);
        public const string PreBendAngle = nameof(PreBendAngle);
        public const string UnfoldStrategyType = nameof(UnfoldStrategyType);
        public const string UpperToolCategory = nameof(UpperToolCategory);
        public const string UpperToolType = nameof(UpperToolType);
        public const string WorkStep = nameof(WorkStep);
    }
}
