// Replacement for the maker's platform (Valdano.DradaRio.SystemFW): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.ServiceClientManager;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.Infrastructure.ProductEnvironment.PathProvider;
using Valdano.DradaRio.Common.InfrastructureInterface;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;
using Valdano.DradaRio.CoreComponents.Interface.CustomObjects;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.WrapperObjects;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.WrapperObjects;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework._2DCompare;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.UndoRedoClientFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.SystemFW
{
    public enum TcApplicationErrorCode
    {
        UnhandledExceptions = 1
    }

    /// <summary>
    /// Holds the application's components. A component is found by any type it is or implements; the
    /// latest registration wins. Components that implement TiAppRegistry are initialized by
    /// InitializeComponents and cleaned up by CleanUpRegistry.
    /// </summary>
    public sealed class TcComponentRegistry
    {
        private readonly List<object> mComponents = new List<object>();
        private readonly HashSet<object> mInitialized = new HashSet<object>();

        public static TcComponentRegistry Instance { get; } = new TcComponentRegistry();

        public void RegisterInstance<T>(T component)
        {
            lock (mComponents)
            {
                if (component != null && !mComponents.Contains(component))
                {
                    mComponents.Add(component);
                }
            }
        }

        public T GetRegisteredComponent<T>()
        {
            lock (mComponents)
            {
                return mComponents.OfType<T>().LastOrDefault();
            }
        }

        public bool TryGetRegisteredComponent<T>(out T component)
        {
            component = GetRegisteredComponent<T>();
            return component != null;
        }

        /// <summary>Creates the platform's core components.</summary>
        public void RegisterCoreComponent()
        {
            if (GetRegisteredComponent<TiProductFolder>() == null)
            {
                TcProductFolderStructureInitialiser.Initialize();
            }

            var productFolder = GetRegisteredComponent<TiProductFolder>();
            RegisterInstance(new TcApplicationSettingsManager());
            RegisterInstance(new TcLocalizationManager());
            RegisterInstance(new TcDocumentManager());
            RegisterInstance(new TcDataSessionManager());
            RegisterInstance(new TcUndoRedoClientManager());
            RegisterInstance(new TcExceptionPublisher());
            RegisterInstance(new TcTempFileFactoryProvider(productFolder));
            RegisterInstance(new TcTechZoneServiceLauncher());
            RegisterInstance(new TcAssemblyLoadResolverProvider());
            RegisterInstance(new TcTaskBulletin());
            RegisterInstance(new TcCustomObjectRepository());
            RegisterInstance(new TcActiveComponentHelper());
            RegisterInstance(new TcSpaceClaimUndoManager());
            RegisterInstance(new TcSpaceClaimOptionsUpdater());
            RegisterInstance(new TcFourierDataProvider());
            RegisterInstance(new TcCommitedMaterialInfoProvider());
            RegisterInstance<TiWrapperObjectRepository<TcPdmDocObjectWrapper>>(new TcWrapperObjectRepository<TcPdmDocObjectWrapper>(wrapper => wrapper.PDMObject));
        }

        /// <summary>Creates the interaction components, then the add-in's own components: every class of the add-in's assembly that implements TiAppRegistry.</summary>
        public void RegisterInteractionComponent()
        {
            RegisterInstance(new TcCommandManager());
            RegisterInstance(new TcContextManager());
            RegisterInstance(new TcSelectionManager());
            RegisterInstance(new TcPanelManager());
            RegisterInstance(new TcPropertyPageManager());
            foreach (var type in TcAssemblyHelper.GetImplementations(typeof(TiAppRegistry), TcAssemblyHelper.RootAssembly))
            {
                bool registered;
                lock (mComponents)
                {
                    registered = mComponents.Any(c => c.GetType() == type);
                }

                if (!registered)
                {
                    RegisterInstance(Activator.CreateInstance(type));
                }
            }
        }

        /// <summary>Initializes each TiAppRegistry component once.</summary>
        public void InitializeComponents()
        {
            foreach (var component in GetAll<TiAppRegistry>().Where(c => mInitialized.Add(c)))
            {
                component.InitializeStartupComponent();
                if (component is CoreComponents.Interface.QualityAttribute.TiCustomAttributePDMUpdaterInitializer updaters)
                {
                    updaters.InitializePDMUpdaters();
                    SpaceClaim.Api.V16.DocObject.AttributeChanged += (sender, e) =>
                    {
                        if (!CoreComponents.ReactorFramework.WorkFlowController.TcWorkflowController.IsUpdating && updaters.TryGetUpdater(GetCustomAttributeId(e.Subject), out var updater))
                        {
                            updater.UpdatePDMData();
                        }
                    };
                }
            }

            TcLogger.LogMessage($"Component registry initialized with {GetAll<object>().Count} components", TeLoggingLevel.Info, TeLoggingCategory.SystemFw);
        }

        // The custom attribute a host attribute holds: "VALDANO.DradaRio." and its name; a 2D form profile's curves hold
        // the 2D form definition (TcModelerPart.FormProfileAttribute).
        private static string GetCustomAttributeId(string hostAttributeName) =>
            "VALDANO.DradaRio." + (hostAttributeName == TcModelerPart.FormProfileAttribute ? "2DFormDefinition" : hostAttributeName);

        public void CleanUpRegistry()
        {
            foreach (var component in GetAll<TiAppRegistry>().Where(mInitialized.Contains))
            {
                component.CleanupStartupComponent();
            }

            lock (mComponents)
            {
                mComponents.Clear();
                mInitialized.Clear();
            }
        }

        private List<T> GetAll<T>()
        {
            lock (mComponents)
            {
                return mComponents.OfType<T>().ToList();
            }
        }
    }

    /// <summary>The initial folder of a file dialog: the one stored in the application settings under the file type's name, or empty; Save stores it back.</summary>
    public class TcFileDialogInitialDirectory
    {
        private readonly TiApplicationSettingsManager mSettingsManager;

        public enum TeFileType
        {
            ToolDrawingsVlg, eActionListVariantInitialDirectory, eImportDialogInitialDirectory, Punch
        }

        public TcFileDialogInitialDirectory(TeFileType fileType, TiApplicationSettingsManager settingsManager)
        {
            FileType = fileType;
            mSettingsManager = settingsManager;
            string directory = null;
            settingsManager?.TryGetValue(fileType.ToString(), out directory);
            InitialDirectory = directory ?? string.Empty;
        }

        public TeFileType FileType { get; }

        public string InitialDirectory { get; set; }

        public void Save() => mSettingsManager?.SetValue(FileType.ToString(), InitialDirectory ?? string.Empty);
    }

    public interface TiTempFileHandle
    {
        string Path { get; }
    }

    /// <summary>Creates uniquely named temporary files in the product's temp folder.</summary>
    public class TcTempFileFactoryProxy
    {
        public TiTempFileHandle CreateTempFile(string extension)
        {
            var folder = Instance.GetRegisteredComponent<TcTempFileFactoryProvider>()?.TempPathProvider.GetPath() ?? System.IO.Path.GetTempPath();
            var path = System.IO.Path.Combine(folder, Guid.NewGuid().ToString("N") + extension);
            System.IO.File.WriteAllBytes(path, new byte[0]);
            return new TcTempFileHandle(path);
        }

        private static TcComponentRegistry Instance => TcComponentRegistry.Instance;

        private sealed class TcTempFileHandle : TiTempFileHandle
        {
            public TcTempFileHandle(string path)
            {
                Path = path;
            }

            public string Path { get; }
        }
    }
}
