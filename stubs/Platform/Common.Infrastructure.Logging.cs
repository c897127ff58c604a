// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure.Logging): a small working replacement holding only the members the add-in calls.
using System;
using System.IO;

namespace Valdano.DradaRio.Common.Infrastructure.Logging
{
    public enum TeLoggingLevel
    {
        Error, Info, INFO, ERROR, Warn, WARNING, eBasicInformation, FATAL, ErrorLevel, Critical, All, eError, Warning, Trace, InformationalDebug, Debug
    }

    public enum TeMessageType
    {
        Error, Warning, Info, Information, WARNING, Err, Result, eUser, Success, Message, eError, PROBLEM, INFO_MESSAGE, ERROR, Debug
    }

    public enum TeLoggingCategory
    {
        SystemFw, Performance
    }

    /// <summary>Writes log lines to the console and, once initialized, to a log file beside the logging configuration.</summary>
    public static class TcLogger
    {
        private static readonly object sLock = new object();

        public static string LogFile { get; private set; }

        public static void IntializeLogger(string configFile, bool append, ResolveEventHandler assemblyResolver)
        {
            if (assemblyResolver != null)
            {
                AppDomain.CurrentDomain.AssemblyResolve -= assemblyResolver;
                AppDomain.CurrentDomain.AssemblyResolve += assemblyResolver;
            }

            var logFile = Path.ChangeExtension(configFile, ".log");
            Directory.CreateDirectory(Path.GetDirectoryName(logFile));
            lock (sLock)
            {
                if (!append)
                {
                    File.WriteAllText(logFile, string.Empty);
                }

                LogFile = logFile;
            }
        }

        public static void LogMessage(string message, TeLoggingLevel level = TeLoggingLevel.Info, TeLoggingCategory? category = null, Exception exception = null)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}]{(category == null ? string.Empty : $" [{category}]")} {message}{(exception == null ? string.Empty : Environment.NewLine + exception)}";
            lock (sLock)
            {
                Console.WriteLine(line);
                if (LogFile != null)
                {
                    File.AppendAllText(LogFile, line + Environment.NewLine);
                }
            }
        }

        public static void LogMessage(Exception exception, TeLoggingLevel level = TeLoggingLevel.Error)
        {
            LogMessage(exception?.Message, level, null, exception);
        }
    }
}
