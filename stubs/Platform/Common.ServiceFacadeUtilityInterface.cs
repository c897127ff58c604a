// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtilityInterface): a small working replacement holding only the members the add-in calls.
using System;

namespace Valdano.DradaRio.Common.ServiceFacadeUtilityInterface
{
    public class TcServiceFacadeUtilityException : Exception
    {
        public TcServiceFacadeUtilityException(string message) : base(message)
        {
        }

        public TcServiceFacadeUtilityException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
