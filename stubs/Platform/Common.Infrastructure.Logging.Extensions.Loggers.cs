// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure.Logging.Extensions.Loggers): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.Common.Infrastructure.Logging.Extensions.Loggers
{
    public enum LoggerLevel
    {
        All
    }

    public class TcValdanoLogger
    {
        public TcValdanoLogger(LoggerLevel level)
        {
            Level = level;
        }

        public LoggerLevel Level { get; }
    }
}
