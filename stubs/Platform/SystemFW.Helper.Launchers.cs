// Replacement for the maker's platform (Valdano.DradaRio.SystemFW.Helper): a small working replacement holding only the members the add-in calls. Launchers of outside processes start nothing and say so in the log.
using System;
using Valdano.DradaRio.Common.Infrastructure.Logging;

namespace Valdano.DradaRio.SystemFW.Helper
{
    public enum TeExternalService
    {
        All
    }

    public static class TcServiceLauncher
    {
        public static void StartExternalService(TeExternalService service) =>
            TcLogger.LogMessage($"TcServiceLauncher: external service {service} not started (no outside processes are started here)", TeLoggingLevel.Info, TeLoggingCategory.SystemFw);

        public static void KillExternalServices() =>
            TcLogger.LogMessage("TcServiceLauncher: no external services to stop", TeLoggingLevel.Info, TeLoggingCategory.SystemFw);
    }

    public class TcMiniDump
    {
        public TcMiniDump(bool fullDump)
        {
            FullDump = fullDump;
        }

        public bool FullDump { get; }

        /// <summary>Null: no dump is written.</summary>
        public string DumpPath { get; private set; }

        public void write(string dumpLocation, Exception exception) =>
            TcLogger.LogMessage($"TcMiniDump: no minidump written to {dumpLocation} (no dump writer here) for {exception?.GetType().Name}", TeLoggingLevel.Info, TeLoggingCategory.SystemFw);
    }

    public class TcAnalysisPackagerLauncher
    {
        public TcAnalysisPackagerLauncher(string packagerName, string dumpPath, bool persistTmp)
        {
            PackagerName = packagerName;
            DumpPath = dumpPath;
            PersistTmp = persistTmp;
        }

        public string PackagerName { get; }

        public string DumpPath { get; }

        public bool PersistTmp { get; }

        public void LaunchPackager() =>
            TcLogger.LogMessage($"TcAnalysisPackagerLauncher: {PackagerName} not started (no outside processes are started here), dump {DumpPath ?? "none"}", TeLoggingLevel.Info, TeLoggingCategory.SystemFw);
    }
}
