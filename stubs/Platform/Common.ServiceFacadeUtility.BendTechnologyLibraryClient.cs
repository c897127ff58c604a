// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtility.BendTechnologyLibraryClient): a small working replacement holding only the members the add-in calls.
// The client of the bend technology service: the service is not here, its configuration values come from Data/Configuration.csv.
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.Common.ServiceFacadeInterface;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.Foundation;

namespace Valdano.DradaRio.Common.ServiceFacadeUtility.BendTechnologyLibraryClient
{
    public class TcConfigurationElement : TiConfigurationElement
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    // Returns the configured elements for the asked keys, in the order asked; unknown keys give nothing.
    public class TcConfigurationFacade : TiConfigurationFacade
    {
        private List<TcConfigurationElement> mElements;

        public IEnumerable<TiConfigurationElement> Get(IEnumerable<string> keys) =>
            keys.SelectMany(k => Elements.Where(e => e.Key == k)).ToList();

        private List<TcConfigurationElement> Elements => mElements ?? (mElements = TcLibraryData.Read("Configuration.csv")
            .Select(r => new TcConfigurationElement { Key = r.Text("Key"), Value = r.Text("Value") }).ToList());
    }
}
