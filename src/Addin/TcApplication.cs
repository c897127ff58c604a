/*
 * Brings up a SpaceClaim add-in in stages and shuts it down again. Connect sets up assembly
 * resolution, folders, logging, the component registry, localization and exception hooks, then
 * returns the licence check result; Initialize reads settings, starts services in interactive or
 * automatic mode, registers commands, handlers and agents, runs queued post-initialization actions
 * and hooks exit and analytics; OnInitialized adds an undo checkpoint, the options page and
 * panels. Nearly every method reads components from TcComponentRegistry.Instance, so they depend
 * on Connect having filled it first. Unhandled exceptions flow through two handlers that may show
 * a message, write a minidump, send analytics and end the process.
 */
using JRE;
using JRE.TopsMessageBox;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows;
using System.Windows.Forms;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.AppFWInterface;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.AppFW.BaseFramework.Selection.PowerSelectionHandlers;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.ServiceClientManager;
using Valdano.DradaRio.AppFW.StartupComponent;
using Valdano.DradaRio.AppFW.StartupComponent.ExclusiveResourceMutex;
using Valdano.DradaRio.AppFW.StartupComponent.Resources;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.AppFW.UIFramework.OptionsPage;
using Valdano.DradaRio.BoostDesign.OptionsPages;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Resources.Images;
using Valdano.DradaRio.Common.Infrastructure.AppCommon.Windows;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.Infrastructure.Logging.Extensions;
using Valdano.DradaRio.Common.Infrastructure.Logging.Extensions.Loggers;
using Valdano.DradaRio.Common.Infrastructure.ProductEnvironment.PathProvider;
using Valdano.DradaRio.Common.Infrastructure.Threading.Tasks;
using Valdano.DradaRio.Common.InfrastructureInterface;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;
using Valdano.DradaRio.Common.InfrastructureInterface.Settings;
using Valdano.DradaRio.Common.ServiceFacadeInterface;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
using Valdano.DradaRio.FadInterface.Configuration;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.Interface.AppFW.CommandInterface;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.StartupComponent;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Analytics;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Interface;
using Valdano.DradaRio.UndoRedoClientFramework;
using Application = SpaceClaim.Api.V16.Application;

namespace Valdano.DradaRio.BoostDesign.Addin
{
    public sealed class TcApplication : AddIn, TiApplication, IExtensibility, ICommandExtensibility, IRibbonExtensibility, IDisposable, TiAppRegistry, TiPostInitializer
    {
        /// <summary>
        /// Raised from OnApplicationExiting with a TcExitArgs that wraps SpaceClaim's CancelStatus
        /// under the name ApplicationExit, before the exit analytics are sent.
        /// </summary>
        public event EventHandler<TcExitArgs> ApplicationExiting;

        /// <summary>
        /// Queue filled by AddAction until RunPostInitializationActions runs it; that method then
        /// sets the field to null, and AddAction treats null as the sign that initialization is
        /// over and runs actions at once.
        /// </summary>
        private List<Action> mPostInitializationActions = new List<Action>();

        /// <summary>
        /// Set from the registry in Initialize; Disconnect and Dispose call it directly, so they
        /// expect Initialize to have run.
        /// </summary>
        private TiTechZoneServiceLauncher mTechZoneServiceLauncher;

        /// <summary>
        /// Container name under which TiSettings is resolved, both for the analytics server
        /// connection and for the automatic work settings.
        /// </summary>
        private const string DATA_PROVIDER_CONTAINER_NAME = "DataProviders";

        /// <summary>
        /// Guards Dispose(bool) so the service launcher is disposed at most once, however often
        /// Dispose is called.
        /// </summary>
        private bool mDisposed = false;

        /// <summary>
        /// Created on a background task in InitializeAnalytics only when analytics are switched on
        /// on the command line; otherwise it stays null, which SendExitMessageToAnalytics checks.
        /// </summary>
        private TcAnalyticsMessenger mAnalyticsMessenger;

        protected override void OnInitialized()
        {
            // The undo checkpoint is created before the property suppression, options page,
            // import/export and panel setup below.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoClientManager>().CreateCheckPoint("TTNG Start");

            Application.SuppressProperty("Part/Material Name");

            CreateOptionsPages();

            TcImportExportInitialiser.Initialise();

            TcDradaRioPanelInitialiser.Initialise();

            // The base implementation runs last, after the add-in's own setup steps.
            base.OnInitialized();
        }

        protected override bool OnSetDefaultTool()
        {
            // If a canceled operation flag is still set, this spins for at most 400 ms waiting for
            // it to clear, so tool selection does not hang startup; the time actually waited is
            // logged, reaching about 400 when the flag never clears.
            if (TcSpaceClaimOperationStatus.IsOperationCanceled())
            {
                var stopWatch = Stopwatch.StartNew();
                while (TcSpaceClaimOperationStatus.IsOperationCanceled() && stopWatch.ElapsedMilliseconds < 400)
                {
                    // wait until operation cancelled flag is reset
                }
                stopWatch.Stop();
                TcMessageUtility.LogMessageInEnglish(TcMessageCode.StartUpFillInfoCanceledWaitingPeriod, TeLoggingLevel.Info, stopWatch.ElapsedMilliseconds.ToString());
            }

            var dataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
            // Without a current data session no tool is chosen here; the method still returns
            // true.
            if (dataSessionManager?.CurrentDataSession != null)
            {
                var activeDocument = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;
                if (activeDocument != null)
                {
                    var uriActiveDoc = activeDocument.Uri;
                    var currentDataSession = dataSessionManager.CurrentDataSession;
                    if (currentDataSession != null)
                    {
                        var dataSessionFromUri = dataSessionManager.GetDataSession(uriActiveDoc);
                        // SmtSelect is chosen only when the active document's URI maps to the same
                        // data session as the current one; a document in another session or with
                        // none gets no tool change.
                        if (dataSessionFromUri != null && currentDataSession.Equals(dataSessionFromUri))
                        {
                            Command.GetCommand("SmtSelect").Execute();
                        }
                    }
                    else
                    {
                        Command.GetCommand("SmtSelect").Execute();
                    }
                }
                else
                {
                    // With a data session but no active document, the plain Select tool becomes
                    // the default.
                    Command.GetCommand("Select").Execute();
                }
            }
            return true;
        }

        private static void CreateOptionsPages()
        {
            // Registers a single options page bound to the settings manager, so
            // TiApplicationSettingsManager must already be in the registry.
            Application.AddOptionsPage(new TcOptionsPage<TcOptionsPageDesign>(TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>(),
                "DesignOptions_CommandName", OptionPageResources.DesignOptions_PageName, OptionPageResources.DesignOptions_PageHint,
                OptionPageResources.DesignOptions_Image));
        }

        public bool Connect()
        {
            try
            {
                // The order below matters: InitializeLogging throws unless a TiProductFolder can
                // already be read from the registry, which happens before
                // InitializeComponentRegistry runs, and the localization and exception hooks need
                // the full registry.
                TcAssemblyHelper.SetRootAssembly();

                // From here on any unobserved task exception ends the process through
                // TaskSchedulerUnobservedTaskException.
                TaskScheduler.UnobservedTaskException += TaskSchedulerUnobservedTaskException;
                TcMessageUtility.OnReportStatus += TcReportStatus.ReportStatus;
                TcProductFolderStructureInitialiser.Initialize();

                InitializeLogging();

                this.InitializeComponentRegistry();

                TcComponentRegistry.Instance.GetRegisteredComponent<TiLocalizationManager>().Initialize(Environment.GetCommandLineArgs(), new TcBendServiceFacadeFactory().GetConfigurationFacade());

                // OnException only logs and reports; NotifyAfterExceptionHandling then decides
                // between recovering and ending the application.
                TcComponentRegistry.Instance.GetRegisteredComponent<TcExceptionPublisher>().OnException += this.OnUnhandledException;

                TcComponentRegistry.Instance.GetRegisteredComponent<TcExceptionPublisher>().NotifyAfterExceptionHandling += this.OnAfterUnhandledExdeption;
            }
            catch (Exception ex)
            {
                // Any setup failure is logged, shown as a status and rethrown, so the licence
                // check is only reached after every step succeeded.
                TcMessageUtility.LogMessageInEnglish(TcMessageCode.StartUpFillInfoExceptionConnectMethod, TeLoggingLevel.Error, ex.Message);
                TcMessageUtility.ReportStatus(TcMessageCode.StartUpFillInfoExceptionConnectMethod, TeMessageType.Error, ex.Message);
                TcLogger.LogMessage(ex, TeLoggingLevel.Error);
                throw;
            }

            // The licence check result becomes the return value of Connect.
            return TcDradaRioLicenceValidator.Validate();
        }

        public void Disconnect()
        {
            // External processes and services are stopped before the registry is cleaned up, while
            // the components they may use are still registered.
            TcTopsChrome.KillChrome();
            TcServiceLauncher.KillExternalServices();
            TcContextMenuHelper.Instance.UnsubscribeContextMenuEvents();
            mTechZoneServiceLauncher.StopServices();

            TcComponentRegistry.Instance.CleanUpRegistry();

            // Undoes the status subscription made at the start of Connect.
            TcMessageUtility.OnReportStatus -= TcReportStatus.ReportStatus;
        }

        /// <summary>
        /// Resolves Logging.config through the product folder's configuration path and starts the
        /// logger with it; the fallback logger at level All is set only after that call succeeded.
        /// </summary>
        private static void InitializeLogging()
        {
            var productEnvironment = TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>();
            if (productEnvironment == null)
            {
                throw new InvalidOperationException("Initialize product environment configuration before initializing the logging");
            }

            var pathProvider = new TcConfigurationPath(productEnvironment);
            var configFile = pathProvider.GetFullPath("Logging.config");

            try
            {
                TcLogger.IntializeLogger(configFile, true, TcAssemblyHelper.ResolveAssembly);
                TcLoggerMixin.FallbackLogger = new TcValdanoLogger(LoggerLevel.All);
            }
            catch (Exception ex)
            {
                // The failure is reported and rethrown, so Connect's own catch block logs and
                // reports it as well.
                TcMessageUtility.ReportStatus(ex);
                throw;
            }
        }

        /// <summary>
        /// Does nothing unless the analytics-active command-line flag is true. The setup runs on a
        /// thread-pool task, so Initialize does not wait for it; command counting is subscribed
        /// only after the start message has been awaited, so commands executed before then are not
        /// counted.
        /// </summary>
        private void InitializeAnalytics(TcCommandlineParser cmdLineParser, bool autoTec)
        {
            if (cmdLineParser.GetParameterIfExisting("/ValdanoAnalyticsActive", false))
            {
                Task.Run(async () =>
                {
                    var analyticsAddress = cmdLineParser.GetParameterIfExisting("/ValdanoAnalyticsAddress", string.Empty);
                    TcUnityHelper.ResolveInterface<TiSettings>(DATA_PROVIDER_CONTAINER_NAME).TryGet("ServiceConnections", "DradaRioServer", out string serviceConnection);
                    mAnalyticsMessenger = new TcAnalyticsMessenger(analyticsAddress, TcAssemblyHelper.AssemblyVersion, serviceConnection, autoTec);
                    await mAnalyticsMessenger.SendStartMessage();
                    Command.CommandExecuted += SendCommandToAnalytics;
                });
            }
        }

        private void SendCommandToAnalytics(object sender, SubjectEventArgs<Command> e)
        {
                // Counts each executed command by name; this handler is only attached after
                // mAnalyticsMessenger has been assigned.
                mAnalyticsMessenger.CountCommand(e.Subject.Name);
        }

        private void SendExitMessageToAnalytics(bool normalExit)
        {
            // Nothing is sent when analytics never started. Otherwise statistics and then the exit
            // message go out on a background task that the caller does not await.
            if (mAnalyticsMessenger != null)
            {
                Task.Run(async () =>
                {
                    await mAnalyticsMessenger.SendCommandStatistics();
                    await mAnalyticsMessenger.SendExitMessage(normalExit);
                });
            }
        }

        private void InitializeComponentRegistry()
        {
            // The add-in itself is registered before the core and interaction components and the
            // tab group manager; InitializeComponents runs only once all of them are in the
            // registry.
            TcComponentRegistry.Instance.RegisterInstance(this);

            TcComponentRegistry.Instance.RegisterCoreComponent();

            TcComponentRegistry.Instance.RegisterInteractionComponent();

            TcComponentRegistry.Instance.RegisterInstance(new TcTabGroupManager());

            TcComponentRegistry.Instance.InitializeComponents();
        }

        private void OnUnhandledException(object sender, TcExceptionEventArgs e)
        {
            // Logs the exception and shows it as a status; recovery or exit is left to
            // OnAfterUnhandledExdeption.
            TcLogger.LogMessage(e.ErrorException, TeLoggingLevel.Error);
            TcMessageUtility.ReportStatus(e.ErrorException);
            bool autoTec = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>("AutoMode");
        }

        private void OnAfterUnhandledExdeption(object sender, TcExceptionEventArgs e)
        {
            // Decides how to continue after an unhandled exception. A service facade failure as
            // inner exception forces recovery; otherwise the RecoverOnError setting decides.
            // Outside AutoMode a message box is shown while a minidump is written and the packager
            // launched; then exit analytics go out, and without recovery the process ends.
            var appSettings = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            bool autoTec = appSettings.GetValue<bool>("AutoMode");
            bool recoverOnError = appSettings.GetValue<bool>("Application.RecoverOnError");
            string exceptionMessage= "";
            // The type comparison is exact, so a subclass of TcServiceFacadeUtilityException does
            // not match, and a null inner exception yields null, which never equals the type.
            if (e.ErrorException.InnerException?.GetType() == typeof(TcServiceFacadeUtilityException))
            {
                recoverOnError = true;
                TcMessageUtility.ReportStatus(JRE.TcMessageCode.ExUsedServiceTerminated_TcMessageCode, TeMessageType.Error);
                TcMessageUtility.LogMessageInEnglish(JRE.TcMessageCode.ExUsedServiceTerminated_TcMessageCode, TeLoggingLevel.Error);
                exceptionMessage = TcMessageUtility.GetMessage(JRE.TcMessageCode.ExUsedServiceTerminated_TcMessageCode);
            }
            else if (recoverOnError)
            {
                exceptionMessage = TcMessageUtility.GetMessage(JRE.TcMessageCode.StartUpFillInfo_AutomaticRecoveryAfterException);
                TcMessageUtility.LogMessageInEnglish(JRE.TcMessageCode.StartUpFillInfo_AutomaticRecoveryAfterException, TeLoggingLevel.Error);
            }
            else
            {
                exceptionMessage = TcMessageUtility.GetMessage(JRE.TcMessageCode.StartUpFillInfo_Exception);
                TcMessageUtility.LogMessageInEnglish(JRE.TcMessageCode.StartUpFillInfo_Exception, TeLoggingLevel.Error);
            }

            Thread exceptionThread = null;
            if (!autoTec)
            {
                string dumpLocation = Path.Combine(TcComponentRegistry.Instance.GetRegisteredComponent<TcTempFileFactoryProvider>().TempPathProvider.GetPath(), "Minidump");
                // The message box runs on its own thread so the minidump and packager launch below
                // proceed while it is open.
                exceptionThread = new Thread(() =>
                {
                    System.Windows.Forms.MessageBox.Show(exceptionMessage, PlugInResources.DradaRio, MessageBoxButtons.OK, MessageBoxIcon.Error);
                })
                {
                    // Copies the current UI culture so the message box appears in the same
                    // language as the rest of the UI.
                    CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                };
                // Windows Forms dialogs need a single-threaded apartment thread.
                exceptionThread.SetApartmentState(ApartmentState.STA);
                exceptionThread.Start();

                var minidump = new TcMiniDump(false);
                // The dump is written for the inner exception, not the wrapper passed in the event
                // arguments.
                minidump.write(dumpLocation, e.ErrorException.InnerException);
                new TcAnalysisPackagerLauncher("AnalysisPackager", minidump.DumpPath, persistTmp: false).LaunchPackager();
            }

            // Waits until the user closes the message box; in AutoMode the thread is null and
            // there is no wait.
            exceptionThread?.Join();

            SendExitMessageToAnalytics(false);

            // With recovery the method simply returns and the application keeps running; without
            // it, interactive sessions end the process with the unhandled-exceptions code, while
            // AutoMode asks SpaceClaim to exit.
            if (!recoverOnError)
            {
                if (!autoTec)
                {
                    TcLogger.LogMessage("Exiting due to unhandled exception", TeLoggingLevel.Error, TeLoggingCategory.SystemFw);
                    Environment.Exit((int)TcApplicationErrorCode.UnhandledExceptions);
                }
                else
                {
                    Application.Exit();
                }
            }
        }

        public void Initialize()
        {
            // Any failure in the steps below is logged, reported and ends the process with the
            // message code as exit code, so the completion trace after the block is only logged on
            // success.
            try
            {
                // Reads the scheduler instance only for the effect of its getter, here on the
                // thread running Initialize, before any task work starts.
                _ = TcUiTaskScheduler.Instance;

                TcWpfLocalization.SetUiCulture(CultureInfo.CurrentUICulture.Name);
                TcTaskExtrasExtensions.SetUIThread();

                TcTopsTaskbarIcon.Initialize();

                var cmdLineParser = new TcCommandlineParser(Environment.GetCommandLineArgs());

                var mainWindow = cmdLineParser.GetParameterIfExisting("/cadcamservice", string.Empty);
                // Missing parameters fall back to an empty window string and a parent process id
                // of -1.
                var parentPid = cmdLineParser.GetParameterIfExisting("/PARENTPID", -1);

                mTechZoneServiceLauncher = TcComponentRegistry.Instance.GetRegisteredComponent<TiTechZoneServiceLauncher>();
                mTechZoneServiceLauncher.RegisterProcessor(TeInputProcessorType.Product);

                var appSettingsMgr = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();

                // Aligns the bend technology setting with the server configuration before any
                // later step reads settings.
                SetBendTechnology(appSettingsMgr);

                var automode = appSettingsMgr.GetValue<bool>("AutoMode");

                // AutoMode starts the automatic work service; otherwise the interactive service is
                // started for the parent process and window.
                if (automode)
                {
                    ConfigureAutomaticWork(appSettingsMgr, parentPid);
                }
                else
                {
                    mTechZoneServiceLauncher.StartInteractiveService(parentPid, mainWindow);
                }

                TcServiceLauncher.StartExternalService(TeExternalService.All);

                // Hard-coded rules are set up before the rule XML is read.
                TcDfMRuleRepository.Instance.InitializeHardCodedDfMRules();

                TcDfmRuleInfoReader.ReadRuleXML();

                appSettingsMgr.TryGetValue("CopyCSVFiles", out bool copyCsvFiles);
                if (copyCsvFiles)
                {
                    CopyCsvFiles();
                }

                TcTopsChrome.ShowChromeIfConfigured();

                var taskFactory = new TaskFactory();

                if (!automode)
                {
                    // Resource synchronization runs in the background only in interactive mode,
                    // with its failures logged through OnSynchronizationException; data providers
                    // are started in the background in both modes.
                    taskFactory.StartNew(SynchronizeResources).Catch(OnSynchronizationException());
                }

                taskFactory.StartNew(TcDataProvider.InitializeDataProviders);

                TcContextMenuHelper contextMenuHelper = TcContextMenuHelper.Instance;

                TiCommandManager commandmanager = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>();
                // Commands must be registered and initialized before the lookups below can find
                // them to change their visibility.
                commandmanager.RegisterAllCommands();
                TcComponentRegistry.Instance.GetRegisteredComponent<TiContextManager>().RegisterContextCommands();
                TcCommandInitializer TcCommandInitializer = new TcCommandInitializer();
                TcCommandInitializer.InitializeCommands();
                TcComponentRegistry.Instance.GetRegisteredComponent<TiSheetMetalHandlersInitializer>().AddSheetMetalHandlers();
                TcComponentRegistry.Instance.GetRegisteredComponent<TiAssemblyLoadResolverProvider>().AddAssemblyLoadResolverHandler();

                TiCommand toolingPlanCommand = commandmanager.GetCommandByName(TcNameConstants.ToolingPlanContextCommand);
                // The tooling plan context command is hidden only if it was registered.
                if (toolingPlanCommand != null)
                {
                    toolingPlanCommand.Visible = false;
                }

                TiApplicationSettingsManager settingsManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
                settingsManager.TryGetValue("Application.EnablePartNewAndOpen", out bool isPartNewAndOpenEnabled);
                string[] commandNames = { "CreateNewSheetMetalCommand", "Open" };

                // The new-sheet-metal and Open commands are shown and enabled only when
                // Application.EnablePartNewAndOpen is true; otherwise both are hidden and
                // disabled.
                foreach (string commandName in commandNames)
                {
                    Command command = Command.GetCommand(commandName);
                    command.IsVisible = isPartNewAndOpenEnabled;
                    command.IsEnabled = isPartNewAndOpenEnabled;
                }

                // Fold-from-flat is always hidden and disabled.
                Command foldFromFlatCommand = Command.GetCommand("SmtFoldFromFlat");
                foldFromFlatCommand.IsVisible = false;
                foldFromFlatCommand.IsEnabled = false;

                // Context menu and command events are subscribed once all commands exist.
                contextMenuHelper.SubscribeContextMenuEvents();
                contextMenuHelper.SubscribeCommandEvents();
                TcContextMenuHelper.AddShowAllCommandFilter();

                AddSelectionHandlers();

                TcTechnologyAgentsInitialiser.Register();

                settingsManager.TryGetValue("ShowWorkflowPerformanceInStatusLog", out bool showWorkflowPerformance);
                if (showWorkflowPerformance)
                {
                    // Runs the CPU benchmark in the background only when the status log setting
                    // asks for it.
                    Task.Run(() => LogPerformanceReference());
                }

                // Runs queued actions; after this, AddAction invokes new actions immediately.
                this.RunPostInitializationActions();

                Application.ExitProposed += this.OnApplicationExiting;

                // Analytics start last, with the same command-line parser and the AutoMode flag.
                this.InitializeAnalytics(cmdLineParser, automode);
            }
            catch (Exception ex)
            {
                TcLogger.LogMessage(ex, TeLoggingLevel.Error);
                TcMessageUtility.ReportStatus(JRE.TcMessageCode.ExInitializationAppFwFailed_TcMessageCode);
                Environment.Exit((int)JRE.TcMessageCode.ExInitializationAppFwFailed_TcMessageCode);
            }

            TcLogger.LogMessage(PlugInResources.DradaRio_LoadingCompleted, TeLoggingLevel.Trace, TeLoggingCategory.SystemFw);
        }

        private static void SetBendTechnology(TiApplicationSettingsManager appSettingsMgr)
        {
            // Makes the stored bend technology follow the server setting: a value of "0" means
            // Mashines, any other value Virtual. For example a stored Virtual with server value
            // "0" is rewritten to Mashines; a matching pair is left alone. Enum.Parse throws on an
            // unknown stored value and Single throws unless exactly one element is returned, both
            // ending in Initialize's catch.
            var bendTechnologyTypeValue = appSettingsMgr.GetValue<string>("BendTechnologyType");
            var modeBend = (TeBendTechnologyType)Enum.Parse(typeof(TeBendTechnologyType), bendTechnologyTypeValue);

            var settingElement = new TcBendServiceFacadeFactory().GetConfigurationFacade()
                .Get(new List<string> { "CellPM.Programmiersystem.Biegen.AktivesBiegeProgrammiersystem" }).Single();
            var modeMachine = settingElement.Value == "0" ? TeBendTechnologyType.Mashines : TeBendTechnologyType.Virtual;

            if (modeMachine == TeBendTechnologyType.Mashines && modeBend == TeBendTechnologyType.Virtual)
            {
                appSettingsMgr.SetValue("BendTechnologyType", TeBendTechnologyType.Mashines.ToString());
            }
            else if (modeMachine == TeBendTechnologyType.Virtual && modeBend == TeBendTechnologyType.Mashines)
            {
                appSettingsMgr.SetValue("BendTechnologyType", TeBendTechnologyType.Virtual.ToString());
            }
        }

        /// <summary>
        /// Does nothing unless bend table assignment is enabled in the settings.
        /// </summary>
        private static void CopyCsvFiles()
        {
            var appSettingsManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            var enableBendTableAssignment = appSettingsManager.GetValue<bool>("SheetMetal.Design.AssignBendTable");
            if (!enableBendTableAssignment)
            {
                return;
            }

            try
            {
                // Copies each bundled CSV from the add-in's BendTableCSV folder into Library/Bends
                // under the startup path when it is missing there or older by UTC write time; for
                // example a library file written at 10:00 and a bundled one at 11:00 is
                // overwritten, while equal times leave it alone.
                string csvLibraryPath = System.Windows.Forms.Application.StartupPath + Path.DirectorySeparatorChar + "Library" + Path.DirectorySeparatorChar + "Bends";

                var libraryTargetDir = new DirectoryInfo(csvLibraryPath);
                // The library listing is taken once before copying, so files copied in this run
                // are not compared again.
                FileInfo[] libraryFileInfos = libraryTargetDir.GetFiles("*.csv");

                string startupProjectPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (startupProjectPath != null)
                {
                    var csvFileSource = new DirectoryInfo(Path.Combine(startupProjectPath, "BendTableCSV"));
                    FileInfo[] addInProjectFileInfos = csvFileSource.GetFiles("*.csv");
                    foreach (FileInfo pulledFailsafeCSVCopy in addInProjectFileInfos)
                    {
                        string sourceDir = Path.Combine(csvFileSource.FullName, pulledFailsafeCSVCopy.Name);
                        string targetDir = Path.Combine(csvLibraryPath, pulledFailsafeCSVCopy.Name);
                        // Names are matched with string.Equals, which is case-sensitive.
                        FileInfo libraryFile = libraryFileInfos.FirstOrDefault(scCsvFile => scCsvFile.Name.Equals(pulledFailsafeCSVCopy.Name));

                        // copy if CSV is not available or out of date
                        if (libraryFile == null || libraryFile.LastWriteTimeUtc < pulledFailsafeCSVCopy.LastWriteTimeUtc)
                        {
                            // Copy the new files and overwrite if exists
                            File.Copy(sourceDir, targetDir, true);
                        }
                    }
                }
            }
            catch (System.IO.DirectoryNotFoundException dirNotFoundEx)
            {
                // A missing library or source folder is only logged and the remaining files are
                // skipped; other I/O errors reach Initialize's catch.
                TcLogger.LogMessage(dirNotFoundEx);
            }
        }

        private static void TaskSchedulerUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Flattens nested aggregates, logs the whole exception and each inner one, then ends
            // the process with exit code 1.
            TcMessageUtility.LogMessageInEnglish(TcMessageCode.StartUpFillInfoAsyncExceptionOccurred, TeLoggingLevel.Error);

            var aggregateException = e.Exception.Flatten();
            TcLogger.LogMessage(aggregateException, TeLoggingLevel.Error);

            foreach (var exception in aggregateException.InnerExceptions)
            {
                TcLogger.LogMessage(exception, TeLoggingLevel.Error);
            }

            Environment.Exit(1);
        }

        private static Action<Exception> OnSynchronizationException()
        {
            // Handler for the synchronization task: each inner exception of a flattened aggregate
            // is logged and marked handled by returning true, so Handle does not rethrow; any
            // other exception is logged as is.
            return exception =>
            {
                if (exception is AggregateException aggregateException)
                {
                    aggregateException.Flatten().Handle(ex =>
                    {
                        TcLogger.LogMessage(ex);
                        return true;
                    });
                }
                else
                {
                    TcLogger.LogMessage(exception);
                }
            };
        }

        private static void AddSelectionHandlers()
        {
            // ICylindricalBend gets two handlers; each other bend type and design faces get one.
            Application.AddSelectionHandler<ICylindricalBend>(new TcSameBendRadiusSelectionHandler());
            Application.AddSelectionHandler<ICylindricalBend>(new TcCylindricalBendToolAssignmentSelectionHandler());
            Application.AddSelectionHandler<IHemBend>(new TcHemBendToolAssignmentSelectionHandler());
            Application.AddSelectionHandler<IConicalBend>(new TcConicalBendToolAssignmentSelectionHandler());
            Application.AddSelectionHandler<IJoggleBend>(new TcJoggleBendToolAssignmentSelectionHandler());
            Application.AddSelectionHandler<IDesignFace>(new TcExpandFaceSelectionHandler());
        }

        private static void SynchronizeResources()
        {
            string toolingfolder = TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>().GetToolingPath();

            // Source and target are the same tooling folder, with a 250 ms timeout passed to
            // Synchronize; the using block disposes the generator afterwards.
            using (var mutex = new TcToolProfileViewPictureGenerator(toolingfolder, toolingfolder))
            {
                mutex.Synchronize(TimeSpan.FromMilliseconds(250));
            }
        }

        private static void LogPerformanceReference()
        {
            // Times two fixed computations run in parallel and logs the elapsed milliseconds as a
            // machine performance reference, along with their summed result.
            Stopwatch watch = new Stopwatch();
            watch.Start();
            double result = 0;
            Parallel.Invoke(
                () => result += DoSomeComputation(0.123),
                () => result += DoSomeComputation(4.567)
            );
            watch.Stop();
            TcLogger.LogMessage($"Performance Reference Calculation ({result}) took {watch.ElapsedMilliseconds} ms", TeLoggingLevel.Debug, TeLoggingCategory.Performance);
        }

        private static double DoSomeComputation(double a)
        {
            var result = a;
            // A fixed workload of 50,000,000 iterations whose result depends only on the input, so
            // timings are comparable between runs.
            for (int i = 0; i < 50000000; i++)
            {
                var b = Math.IEEERemainder(result + Math.Log(i + Math.PI), Math.PI);
                var c = Math.Pow(Math.PI, Math.PI + Math.Abs(Math.Sin(b) - Math.Cos(b)));
                result = Math.Sqrt(Math.Sqrt(c) * Math.Log(Math.PI + c + i / c));
            }
            return result;
        }

        private void ConfigureAutomaticWork(TiApplicationSettingsManager appSettingsMgr, int parentPid)
        {
            // Defaults to 20 percent when the setting is missing.
            if (!appSettingsMgr.TryGetValue("AutoTech.LowMemoryPercent", out int lowMemoryPercent))
            {
                lowMemoryPercent = 20;
            }

            // Settings here are resolved from the server configuration, not the default one.
            var settingsProvider = TcUnityHelper.ResolveInterface<TiSettings>(DATA_PROVIDER_CONTAINER_NAME, TeConfiguration.Server);
            var automationService = settingsProvider.ReadAutoWorkAnnoucement();

            var autoTepublicationPoolName = settingsProvider.Get("ServiceSettings", "AutoTecPoolName", "localhost");

            // our HTTP URI parser doesn't like localhost
            if (autoTepublicationPoolName.Contains("localhost"))
            {
                // For example a pool name of localhost:8080 becomes the local machine name
                // followed by :8080.
                autoTepublicationPoolName = autoTepublicationPoolName.Replace("localhost", Environment.MachineName);
            }

            // The memory percentage is passed as uint along with the parent process id,
            // announcement and pool name.
            mTechZoneServiceLauncher.StartAutoWorkService(parentPid, automationService, autoTepublicationPoolName, (uint)lowMemoryPercent);
        }

        /**
         * Run tasks that have been deferred during add-in initialization.
         * 
         * At this point, the SpaceClaim application has completed the initialization. 
         * Any work that requires interaction with the application shall complete successfully 
         * at this point in time. 
        */
        private void RunPostInitializationActions()
        {
            // Actions run in the order they were added; an exception stops the rest and reaches
            // Initialize's catch, which ends the process.
            foreach (var action in mPostInitializationActions)
            {
                action.Invoke();
            }

            mPostInitializationActions.Clear();
            // Null marks initialization as finished, which AddAction checks.
            mPostInitializationActions = null;
        }

        private void OnApplicationExiting(object sender, EventArgs args, CancelStatus status)
        {
            // Subscribers are notified first, then exit analytics are sent as a normal exit.
            this.ApplicationExiting?.Invoke(this, new TcExitArgs(new TcSpaceClaimCancellableEvent(status, "ApplicationExit")));
            SendExitMessageToAnalytics(true);
        }

        public string GetCustomUI()
        {
            // Returns the ribbon markup stored in the commands resource.
            return BoostDesignCommands.DesignRibbon;
        }

        public void Dispose()
        {
            // Standard dispose pattern; the guarded overload does the work.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing)
                {
                    // Only the service launcher is disposed here.
                    mTechZoneServiceLauncher.Dispose();
                }

                mDisposed = true;
            }
        }

        /// <summary>
        /// Does nothing; startup and cleanup work happens in Connect, Initialize and Disconnect.
        /// </summary>
        public void CleanupStartupComponent()
        {
        }

        /// <summary>
        /// Does nothing; startup and cleanup work happens in Connect, Initialize and Disconnect.
        /// </summary>
        public void InitializeStartupComponent()
        {
        }

        /**
         * Add an action to be invoked when the add-in has completed its initialization
         */
        public void AddAction(Action action)
        {
            // Before RunPostInitializationActions the list exists and actions queue in call order.
            if (mPostInitializationActions != null)
            {
                mPostInitializationActions.Add(action);
            }
            else
            {
                // we're late - postInitializationActions is null which means we're past the initialization time. 
                //	  It might happen in DEVELOPMENT bundle that first command is executed before 
                //    we complete add-in initialization. Regardless of the reason, just execute the code.
                action.Invoke();
            }
        }
    }
}
