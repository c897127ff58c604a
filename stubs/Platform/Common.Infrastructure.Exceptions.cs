// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure.Exceptions): a small working replacement holding only the members the add-in calls.
using System;

namespace Valdano.DradaRio.Common.Infrastructure.Exceptions
{
    public class TcException : Exception
    {
        public TcException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
