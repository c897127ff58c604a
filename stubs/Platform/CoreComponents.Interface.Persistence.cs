// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.Persistence): a small working replacement holding only the members the add-in calls.
using System;

namespace Valdano.DradaRio.CoreComponents.Interface.Persistence
{
    public class TcPersistenceException : Exception
    {
        public TcPersistenceException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
