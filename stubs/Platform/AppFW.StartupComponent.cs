// Replacement for the maker's platform (Valdano.DradaRio.AppFW.StartupComponent): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.AppFWInterface;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.CommandFilter;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.UndoRedoClientFramework;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.AppFW.StartupComponent
{
    public class TcContextMenuEventArgs : EventArgs
    {
        public TcContextMenuEventArgs(TeContextMenuId contextMenuId, TcContextMenu contextMenu)
        {
            ContextMenuId = contextMenuId;
            ContextMenu = contextMenu;
        }

        public TeContextMenuId ContextMenuId { get; }

        public TcContextMenu ContextMenu { get; }
    }

    /// <summary>
    /// Passes the setting of command filters on to the data sessions; the host stand-in opens no context menu.
    /// </summary>
    public sealed class TcContextMenuHelper
    {
        public static TcContextMenuHelper Instance { get; } = new TcContextMenuHelper();

        public event EventHandler<TcContextMenuEventArgs> ContextMenuOpening;

        public event EventHandler<TcCommandFilterEventArgs> CommandFilterSet;

        public bool IsContextMenuSubscribed { get; private set; }

        public bool IsCommandSubscribed { get; private set; }

        public static TcCommandFilter ShowAllCommandFilter { get; private set; }

        public void SubscribeContextMenuEvents() => IsContextMenuSubscribed = true;

        public void UnsubscribeContextMenuEvents() => IsContextMenuSubscribed = false;

        public void SubscribeCommandEvents() => IsCommandSubscribed = true;

        /// <summary>Sets a command filter: the sessions may give it the objects the commands act on.</summary>
        public void SetCommandFilter(TcCommandFilter commandFilter)
        {
            if (IsCommandSubscribed)
            {
                CommandFilterSet?.Invoke(this, new TcCommandFilterEventArgs(commandFilter));
            }
        }

        /// <summary>The filter that lets every toolbar and menu command show.</summary>
        public static void AddShowAllCommandFilter()
        {
            ShowAllCommandFilter = new TcCommandFilter(TeCommadType.ToolbarAndMenuCommand);
            Instance.SetCommandFilter(ShowAllCommandFilter);
        }
    }

    /// <summary>The host's cancellable event (the application exit) as the platform passes it on.</summary>
    public class TcSpaceClaimCancellableEvent
    {
        private readonly CancelStatus mStatus;

        public TcSpaceClaimCancellableEvent(CancelStatus status, string name)
        {
            mStatus = status;
            Name = name;
        }

        public string Name { get; }

        public bool Cancel
        {
            get => mStatus != null && mStatus.Cancel;
            set
            {
                if (mStatus != null)
                {
                    mStatus.Cancel = value;
                }
            }
        }
    }

    /// <summary>Starts the technology agents the add-in holds: every TcTechnologyAgentBase class of the add-in's assembly.</summary>
    public static class TcTechnologyAgentsInitialiser
    {
        public static void Register()
        {
            var registry = TcComponentRegistry.Instance;
            Type[] allTypes;
            try
            {
                allTypes = TcAssemblyHelper.RootAssembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                allTypes = ex.Types.Where(t => t != null).ToArray();
            }

            var types = allTypes.Where(t => t.IsPublic && !t.IsAbstract && typeof(TcTechnologyAgentBase).IsAssignableFrom(t));
            foreach (var type in types)
            {
                var agent = TcTechnologyAgentBase.Create(type);
                registry.RegisterInstance(agent);
                agent.InitializeStartupComponent();
                agent.Start();
            }
        }
    }

    /// <summary>Opens a file the host is asked to open as a new document of that path in a new window.</summary>
    public abstract class TcSCFileOpenHandlerBase : FileOpenHandler
    {
        protected TcSCFileOpenHandlerBase(string formatName, string extension)
            : base(formatName, extension)
        {
        }

        public Document LastOpenedDocument { get; private set; }

        public override void OpenFile(string path, Window window)
        {
            var document = Document.Create();
            document.Path = path;
            Window.Create(document);
            LastOpenedDocument = document;
        }
    }

    /// <summary>Opens 2D sheet-metal geometry (GEO) files, their contours read into the new document's main part; its options are those of the given options page command.</summary>
    public class TcSCSheetMetal2DFileOpenHandler : TcSCFileOpenHandlerBase
    {
        public TcSCSheetMetal2DFileOpenHandler()
            : base("Sheet metal 2D", "geo")
        {
        }

        public override void OpenFile(string path, Window window)
        {
            base.OpenFile(path, window);
            ImportExport.Api.TcImport.Create(new ImportExport.Api.TcImportInput(path), null).CreateGeometry(LastOpenedDocument.MainPart);
        }

        public Command OptionsPage { get; set; }
    }

    /// <summary>Opens the product's own (TTNG) files.</summary>
    public class TcSCDradaRioFileOpenHandler : TcSCFileOpenHandlerBase
    {
        public TcSCDradaRioFileOpenHandler()
            : base("DradaRio", "ttng")
        {
        }
    }
}
