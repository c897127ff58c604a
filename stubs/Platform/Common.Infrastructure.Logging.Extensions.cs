// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure.Logging.Extensions): a small working replacement holding only the members the add-in calls.
using Valdano.DradaRio.Common.Infrastructure.Logging.Extensions.Loggers;

namespace Valdano.DradaRio.Common.Infrastructure.Logging.Extensions
{
    public static class TcLoggerMixin
    {
        public static TcValdanoLogger FallbackLogger { get; set; }
    }
}
