// Replacement for the maker's platform (Valdano.DradaRio.AppFW.BaseFramework): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.AppFW.BaseFramework
{
    public enum TeCommadType
    {
        ToolbarAndMenuCommand,
        ContextMenuCommand
    }

    public interface TiDefaultTooltypeProvider
    {
        string DefaultUpperToolType { get; set; }

        string DefaultLowerToolType { get; set; }

        string DefaultPunchToolType { get; set; }

        void SetDefaultToolTypes(string designToolList);
    }

    /// <summary>Data providers (the platform's service facades) are components of the registry.</summary>
    public static class TcDataProviderFactory
    {
        public static T GetProvider<T>() where T : class => TcComponentRegistry.Instance.GetRegisteredComponent<T>();
    }

    public interface TiAssociationManager
    {
        void AttachSelectionBehavior(Type pdmObjectType, Type selectionBehaviorType);

        TiSelectionBehavior CreateSelectionBehavior(Type pdmObjectType);
    }

    /// <summary>Maps PDM object types to the selection behavior type that decides what selecting such an object selects.</summary>
    public class TcAssociationManager : TiAssociationManager
    {
        private readonly Dictionary<Type, Type> mBehaviors = new Dictionary<Type, Type>();

        public void AttachSelectionBehavior(Type pdmObjectType, Type selectionBehaviorType) => mBehaviors[pdmObjectType] = selectionBehaviorType;

        public TiSelectionBehavior CreateSelectionBehavior(Type pdmObjectType)
        {
            for (var type = pdmObjectType; type != null; type = type.BaseType)
            {
                if (mBehaviors.TryGetValue(type, out var behaviorType))
                {
                    return (TiSelectionBehavior)Activator.CreateInstance(behaviorType);
                }
            }

            return null;
        }
    }

    public interface TiToolManager
    {
        Tool ActiveTool { get; }

        void ResetTool();
    }

    /// <summary>The tool of the host's active window; resetting it returns to the host's select tool.</summary>
    public class TcToolManager : TiToolManager
    {
        public Tool ActiveTool => Window.ActiveWindow?.ActiveTool;

        public void ResetTool() => SpaceClaim.Api.V16.Command.GetCommand("Select")?.Execute();
    }

    public interface TiViewNavigationManager
    {
        int CurrentBendOperationIndex { get; }

        bool IsRequiredToCheckCollision { get; set; }

        void SetCurrentIndex(int index, bool checkCollision);
    }

    public class TcViewNavigationManager : TiViewNavigationManager
    {
        public int CurrentBendOperationIndex { get; private set; }

        public bool IsRequiredToCheckCollision { get; set; } = true;

        public void SetCurrentIndex(int index, bool checkCollision)
        {
            CurrentBendOperationIndex = index;
            IsRequiredToCheckCollision = checkCollision;
        }
    }

    public interface TiRootPartProvider
    {
        TcModelerPart RootPart { get; }
    }

    public interface TiInteractionResourceManager
    {
        TiDataScope DataScope { get; }

        TiSelectionManager SelectionManager { get; }

        TiToolManager ToolManager { get; }

        TiViewNavigationManager ViewNavigationManager { get; }

        TiRootPartProvider RootPartProvider { get; }

        IEnumerable<TcPDMObject> GetSelectedObjects();

        void Select(IEnumerable<TcPDMObject> objects);
    }

    /// <summary>The interaction resources of one data session: its selection, tool and view navigation.</summary>
    public class TcInteractionResourceManager : TiInteractionResourceManager, TiRootPartProvider
    {
        public TcInteractionResourceManager(TiDataScope dataScope)
        {
            DataScope = dataScope;
            SelectionManager = new TcSelectionManager { DataScope = dataScope };
        }

        public TiDataScope DataScope { get; }

        public TiSelectionManager SelectionManager { get; }

        public TiToolManager ToolManager { get; set; } = new TcToolManager();

        public TiViewNavigationManager ViewNavigationManager { get; } = new TcViewNavigationManager();

        public TiRootPartProvider RootPartProvider => this;

        public TcModelerPart RootPart =>
            TcComponentRegistry.Instance.GetRegisteredComponent<DocumentManagement.TiDocumentManager>()?.GetDocument(DataScope?.RootPartUri)?.RootPart;

        public IEnumerable<TcPDMObject> GetSelectedObjects() => SelectionManager.GetSelectedObjects();

        public void Select(IEnumerable<TcPDMObject> objects) => SelectionManager.Select(objects);
    }

    public interface TiContextManager
    {
        TeTechnologyContext ActiveContext { get; }

        void ActivateContext(TeTechnologyContext context);

        void RegisterContextCommands();
    }

    /// <summary>Holds the active technology context; the context commands are the registered commands whose names start with "Context".</summary>
    public class TcContextManager : TiContextManager
    {
        public TeTechnologyContext ActiveContext { get; private set; } = TeTechnologyContext.APPLICATION;

        public IList<TiCommand> ContextCommands { get; } = new List<TiCommand>();

        public void ActivateContext(TeTechnologyContext context) => ActiveContext = context;

        public void RegisterContextCommands()
        {
            var commandManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>();
            foreach (var command in commandManager?.Commands.Where(c => c.Name.StartsWith("Context", StringComparison.Ordinal)) ?? Enumerable.Empty<TiCommand>())
            {
                if (!ContextCommands.Contains(command))
                {
                    ContextCommands.Add(command);
                }
            }
        }
    }

    public class TcDocumentUnitSymbols
    {
        public TcDocumentUnitSymbols(TeUnitSystem unitSystem)
        {
            UnitSystem = unitSystem;
        }

        public TeUnitSystem UnitSystem { get; }
    }

    public interface TiLocalizationManager
    {
        event EventHandler CultureChanged;

        CultureInfo CurrentUICulture { get; }

        TeUnitSystem UiUnitSystem { get; }

        void Initialize(string[] commandLineArgs, object configurationFacade);

        TcDocumentUnitSymbols GetUpdatedDocumentUnitSymbols();

        void SetUICulture(CultureInfo culture);
    }

    /// <summary>
    /// The UI culture comes from a "/UICulture=name" command line argument, else the thread's; the unit system is
    /// US when the culture's region does not use the metric system.
    /// </summary>
    public class TcLocalizationManager : TiLocalizationManager
    {
        public event EventHandler CultureChanged;

        public CultureInfo CurrentUICulture { get; private set; } = CultureInfo.CurrentUICulture;

        public TeUnitSystem UiUnitSystem => IsMetric(CurrentUICulture) ? TeUnitSystem.Metric : TeUnitSystem.US;

        public void Initialize(string[] commandLineArgs, object configurationFacade)
        {
            var argument = commandLineArgs?.FirstOrDefault(a => a.StartsWith("/UICulture=", StringComparison.OrdinalIgnoreCase));
            if (argument != null)
            {
                SetUICulture(CultureInfo.GetCultureInfo(argument.Substring("/UICulture=".Length)));
            }
        }

        /// <summary>The unit system of the active document; without one, that of the UI culture.</summary>
        public TcDocumentUnitSymbols GetUpdatedDocumentUnitSymbols()
        {
            var units = Window.ActiveWindow?.Document?.Units;
            return new TcDocumentUnitSymbols(units == null ? UiUnitSystem : units.ActiveUnitsSystem == UnitSystem.Imperial ? TeUnitSystem.US : TeUnitSystem.Metric);
        }

        public void SetUICulture(CultureInfo culture)
        {
            if (culture != null && !culture.Equals(CurrentUICulture))
            {
                CurrentUICulture = culture;
                CultureChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private static bool IsMetric(CultureInfo culture)
        {
            try
            {
                return culture.IsNeutralCulture || new RegionInfo(culture.Name).IsMetric;
            }
            catch (ArgumentException)
            {
                return true;
            }
        }
    }
}
