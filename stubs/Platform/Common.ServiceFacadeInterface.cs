// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeInterface): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.ServiceFacadeUtility.BendTechnologyLibraryClient;
using Valdano.DradaRio.Licensing;

namespace Valdano.DradaRio.Common.ServiceFacadeInterface
{
    public interface TiConfigurationElement
    {
        string Key { get; }
        string Value { get; }
    }

    public interface TiConfigurationFacade
    {
        IEnumerable<TiConfigurationElement> Get(IEnumerable<string> keys);
    }

    public class TcBendServiceFacadeFactory
    {
        public TiConfigurationFacade GetConfigurationFacade() => new TcConfigurationFacade();
    }

    // The licence check of the add-in: it asks the licence store, which holds no licence, so it always refuses.
    public static class TcDradaRioLicenceValidator
    {
        public static bool Validate() => TcLicenceStore.IsLicensed("DradaRio");
    }
}
