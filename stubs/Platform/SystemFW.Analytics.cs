// Replacement for the maker's platform (Valdano.DradaRio.SystemFW.Analytics): a small working replacement holding only the members the add-in calls. Counts commands; sends nothing and says so in the log.
using System.Collections.Concurrent;
using System.Linq;
using Valdano.DradaRio.Common.Infrastructure.Logging;

namespace Valdano.DradaRio.SystemFW.Analytics
{
    using Task = System.Threading.Tasks.Task;

    public class TcAnalyticsMessenger
    {
        public TcAnalyticsMessenger(string address, string version, string serviceConnection, bool autoMode)
        {
            Address = address;
            Version = version;
            ServiceConnection = serviceConnection;
            AutoMode = autoMode;
        }

        public string Address { get; }

        public string Version { get; }

        public string ServiceConnection { get; }

        public bool AutoMode { get; }

        public ConcurrentDictionary<string, int> CommandCounts { get; } = new ConcurrentDictionary<string, int>();

        public void CountCommand(string commandName) => CommandCounts.AddOrUpdate(commandName, 1, (name, count) => count + 1);

        public Task SendStartMessage() => NotSent($"start message (version {Version}, auto mode {AutoMode})");

        public Task SendCommandStatistics() => NotSent($"command statistics ({string.Join(", ", CommandCounts.Select(c => $"{c.Key}={c.Value}"))})");

        public Task SendExitMessage(bool normalExit) => NotSent($"exit message (normal exit {normalExit})");

        private Task NotSent(string what)
        {
            TcLogger.LogMessage($"TcAnalyticsMessenger: {what} not sent to {Address} (no analytics service here)", TeLoggingLevel.Info, TeLoggingCategory.SystemFw);
            return Task.CompletedTask;
        }
    }
}
