// Replacement for the maker's platform (Valdano.DradaRio.SystemFW.Helper): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using JRE;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.Infrastructure.ProductEnvironment.PathProvider;
using Valdano.DradaRio.Common.InfrastructureInterface;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;
using Valdano.DradaRio.Common.InfrastructureInterface.Settings;
using Valdano.DradaRio.SystemFW.Interface;

namespace Valdano.DradaRio.SystemFW.Helper
{
    /// <summary>Knows the add-in's (root) assembly and finds implementations of contracts in it and in the platform.</summary>
    public static class TcAssemblyHelper
    {
        private static Assembly sRootAssembly;

        public static Assembly RootAssembly => sRootAssembly ?? Assembly.GetEntryAssembly() ?? typeof(TcAssemblyHelper).Assembly;

        public static string AssemblyVersion => RootAssembly.GetName().Version?.ToString();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRootAssembly()
        {
            sRootAssembly = Assembly.GetCallingAssembly();
        }

        /// <summary>Loads a requested assembly from the add-in's folder when it is there.</summary>
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            var folder = Path.GetDirectoryName(RootAssembly.Location);
            var file = Path.Combine(folder ?? string.Empty, new AssemblyName(args.Name).Name + ".dll");
            return File.Exists(file) ? Assembly.LoadFrom(file) : null;
        }

        /// <summary>The concrete public classes with a parameterless constructor in the given assemblies that implement or derive from the contract.</summary>
        public static IEnumerable<Type> GetImplementations(Type contract, params Assembly[] assemblies)
        {
            foreach (var assembly in assemblies.Distinct())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types.Where(t => IsImplementation(t, contract)))
                {
                    yield return type;
                }
            }
        }

        /// <summary>False also for a type that cannot be loaded here (for instance one built on a UI library the runtime lacks).</summary>
        private static bool IsImplementation(Type type, Type contract)
        {
            try
            {
                return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type.IsPublic && contract.IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
            }
            catch (TypeLoadException)
            {
                return false;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }
    }

    /// <summary>Builds message texts from message codes, logs them and hands status reports to its subscribers.</summary>
    public static class TcMessageUtility
    {
        public static event Action<string, TeMessageType> OnReportStatus;

        public static string GetMessage(TcMessageCode code, params object[] args) => Compose(code.ToString(), args);

        public static string GetMessage(int code, params object[] args) =>
            Compose(Enum.IsDefined(typeof(TcMessageCode), code) ? ((TcMessageCode)code).ToString() : code.ToString(CultureInfo.InvariantCulture), args);

        public static void ReportStatus(TcMessageCode code, TeMessageType type = TeMessageType.Error, params object[] args) => ReportStatus(GetMessage(code, args), type);

        public static void ReportStatus(int code, TeMessageType type = TeMessageType.Error, params object[] args) => ReportStatus(GetMessage(code, args), type);

        public static void ReportStatus(string message, TeMessageType type = TeMessageType.Error, params object[] args)
        {
            message = Compose(message, args);
            TcLogger.LogMessage(message, ToLevel(type));
            OnReportStatus?.Invoke(message, type);
        }

        public static void ReportStatus(Exception exception)
        {
            TcLogger.LogMessage(exception, TeLoggingLevel.Error);
            OnReportStatus?.Invoke(exception.Message, TeMessageType.Error);
        }

        public static void LogMessageInEnglish(TcMessageCode code, TeLoggingLevel teLogLevel = TeLoggingLevel.Info, params object[] args) => TcLogger.LogMessage(GetMessage(code, args), teLogLevel);

        public static void LogMessageInEnglish(int code, TeLoggingLevel teLogLevel = TeLoggingLevel.Info, params object[] args) => TcLogger.LogMessage(GetMessage(code, args), teLogLevel);

        private static string Compose(string text, object[] args) =>
            args == null || args.Length == 0 ? text : $"{text}: {string.Join("; ", args.Select(a => a?.ToString()))}";

        private static TeLoggingLevel ToLevel(TeMessageType type)
        {
            var name = type.ToString().ToUpperInvariant();
            return name.Contains("ERR") || name == "PROBLEM" ? TeLoggingLevel.Error : name.Contains("WARN") ? TeLoggingLevel.Warning : TeLoggingLevel.Info;
        }
    }

    /// <summary>Shows status reports in the host's status log.</summary>
    public static class TcReportStatus
    {
        public static void ReportStatus(string message, TeMessageType type) => Application.ReportStatus($"{type}: {message}");
    }

    /// <summary>
    /// A container that resolves a contract to one shared implementation: the instance registered for it, or else
    /// the one public class of the platform or the add-in that implements it, created on first request.
    /// </summary>
    public static class TcUnityHelper
    {
        private static readonly ConcurrentDictionary<Type, object> sInstances = new ConcurrentDictionary<Type, object>();

        public static void RegisterInstance<T>(T instance) => sInstances[typeof(T)] = instance;

        public static T ResolveInterface<T>(string containerName = null, TeConfiguration configuration = TeConfiguration.Active)
        {
            return (T)sInstances.GetOrAdd(typeof(T), contract =>
            {
                var type = TcAssemblyHelper.GetImplementations(contract, typeof(TcUnityHelper).Assembly, TcAssemblyHelper.RootAssembly).FirstOrDefault();
                if (type == null)
                {
                    TcLogger.LogMessage($"No implementation of {contract.Name} in container {containerName} ({configuration})", TeLoggingLevel.Warning);
                    return null;
                }

                return Activator.CreateInstance(type);
            });
        }
    }

    /// <summary>Reads "/name=value" (or a bare "/name" flag) parameters from a command line.</summary>
    public class TcCommandlineParser
    {
        private readonly string[] mArgs;

        public TcCommandlineParser(string[] args)
        {
            mArgs = args ?? new string[0];
        }

        public T GetParameterIfExisting<T>(string name, T defaultValue)
        {
            foreach (var arg in mArgs)
            {
                string value = null;
                if (string.Equals(arg, name, StringComparison.OrdinalIgnoreCase))
                {
                    value = bool.TrueString;
                }
                else if (arg.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))
                {
                    value = arg.Substring(name.Length + 1);
                }

                if (value != null)
                {
                    try
                    {
                        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        return defaultValue;
                    }
                }
            }

            return defaultValue;
        }
    }

    public static class TcNameConstants
    {
        public const string FailedUnfoldHighlightCmd = "FailedUnfoldHighlightCmd";
        public const string TwoDCompareCmd = "TwoDCompareCmd";
        public const string DfMToolCmd = "DfMToolCmd";
        public const string ToolingPlanContextCommand = "ToolingPlanContextCommand";
        public const string FoilRemovalCmd = "FoilRemovalCmd";
        public const string BendToolAssignmentTableCommand = "BendToolAssignmentTableCommand";
    }

    /// <summary>Names the resources that hold the localized texts of an enum's values.</summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public sealed class TcEnumResourceAttribute : Attribute
    {
        public TcEnumResourceAttribute(Type resourceType)
        {
            ResourceType = resourceType;
        }

        public Type ResourceType { get; }
    }

    /// <summary>Gives the folder for temporary files.</summary>
    public class TcTempFileFactoryProvider
    {
        public TcTempFileFactoryProvider(TiProductFolder productFolder)
        {
            TempPathProvider = new TcTempPath(productFolder);
        }

        public TcPathProvider TempPathProvider { get; }
    }

    public class TcExceptionEventArgs : EventArgs
    {
        public TcExceptionEventArgs(Exception errorException)
        {
            ErrorException = errorException;
        }

        public Exception ErrorException { get; }
    }

    /// <summary>Publishes the application domain's unhandled exceptions while initialized: first OnException, then NotifyAfterExceptionHandling.</summary>
    public class TcExceptionPublisher : TiAppRegistry
    {
        public event EventHandler<TcExceptionEventArgs> OnException;

        public event EventHandler<TcExceptionEventArgs> NotifyAfterExceptionHandling;

        public void InitializeStartupComponent() => AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

        public void CleanupStartupComponent() => AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;

        public void Publish(Exception exception)
        {
            var args = new TcExceptionEventArgs(exception);
            OnException?.Invoke(this, args);
            NotifyAfterExceptionHandling?.Invoke(this, args);
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) => Publish(e.ExceptionObject as Exception);
    }

    public static class TcHelpFileUtil
    {
        /// <summary>The add-in's compiled help file: the add-in assembly's file name with the .chm extension.</summary>
        public static string GetHelpFileId() => Path.ChangeExtension(Path.GetFileName(TcAssemblyHelper.RootAssembly.Location), ".chm");
    }

    public static class TcExceptionUtility
    {
        public static void CheckObjectArgumentIsNotNull(object argument, string argumentName)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }
    }

    public interface TiAssemblyLoadResolverProvider
    {
        void AddAssemblyLoadResolverHandler();
    }

    /// <summary>Lets the application domain load assemblies from the add-in's folder.</summary>
    public class TcAssemblyLoadResolverProvider : TiAssemblyLoadResolverProvider, TiAppRegistry
    {
        public void AddAssemblyLoadResolverHandler()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= TcAssemblyHelper.ResolveAssembly;
            AppDomain.CurrentDomain.AssemblyResolve += TcAssemblyHelper.ResolveAssembly;
        }

        public void InitializeStartupComponent()
        {
        }

        public void CleanupStartupComponent() => AppDomain.CurrentDomain.AssemblyResolve -= TcAssemblyHelper.ResolveAssembly;
    }

    /// <summary>A GEO file export that the container resolves from the add-in.</summary>
    public interface TiGeoExport
    {
    }

    /// <summary>Sets up the "DataProviders" container: resolves its settings provider once, so later requests get the same instance.</summary>
    public static class TcDataProvider
    {
        public const string ContainerName = "DataProviders";

        public static void InitializeDataProviders()
        {
            var settings = TcUnityHelper.ResolveInterface<TiSettings>(ContainerName);
            // The tool library's facade, served to TcDataProviderFactory.GetProvider.
            TcComponentRegistry.Instance.RegisterInstance(new Common.ServiceFacadeUtility.TcToolUtilityFacade());
            TcLogger.LogMessage($"Data providers initialized (settings: {settings?.GetType().Name ?? "none"})", TeLoggingLevel.Info, TeLoggingCategory.SystemFw);
        }
    }

    /// <summary>
    /// Localized texts of enum values: the string "EnumName_Value" of the resources that the enum's TcEnumResource
    /// attribute names, or the value's name when there is none.
    /// </summary>
    public static class TcLocalizedEnumExtensions
    {
        public static string ConvertToLocalizedString(this Enum value)
        {
            var resourceType = value.GetType().GetCustomAttribute<TcEnumResourceAttribute>()?.ResourceType;
            var text = resourceType == null ? null : new ResourceManager(resourceType).GetString($"{value.GetType().Name}_{value}", CultureInfo.CurrentUICulture);
            return text ?? value.ToString();
        }

        public static T ConvertFromLocalizedString<T>(this string text) where T : struct, Enum
        {
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (value.ConvertToLocalizedString() == text)
                {
                    return value;
                }
            }

            return (T)Enum.Parse(typeof(T), text);
        }
    }

    public static class TcDictionaryExtensions
    {
        /// <summary>Sets each entry of the items in the dictionary.</summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            foreach (var item in items)
            {
                dictionary[item.Key] = item.Value;
            }
        }
    }
}
