// Replacement for the maker's platform (JRE.TopsMessageBox): a small working replacement holding only the members the add-in calls. Shows no UI and starts no process; says so in the log.
using Valdano.DradaRio.Common.Infrastructure.Logging;

namespace JRE.TopsMessageBox
{
    public static class TcTopsTaskbarIcon
    {
        public static void Initialize() => TcLogger.LogMessage("TcTopsTaskbarIcon: no taskbar icon shown here", TeLoggingLevel.Info, TeLoggingCategory.SystemFw);
    }

    public static class TcTopsChrome
    {
        public static void ShowChromeIfConfigured() => TcLogger.LogMessage("TcTopsChrome: browser not started (no outside processes are started here)", TeLoggingLevel.Info, TeLoggingCategory.SystemFw);

        public static void KillChrome() => TcLogger.LogMessage("TcTopsChrome: no browser to stop", TeLoggingLevel.Info, TeLoggingCategory.SystemFw);
    }
}
