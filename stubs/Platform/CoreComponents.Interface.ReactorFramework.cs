// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.ReactorFramework): a small working replacement holding only the members the add-in calls.
using System;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;

namespace Valdano.DradaRio.CoreComponents.Interface.ReactorFramework
{
    public interface TiPDMManagerEventData
    {
        TiPDMManager PDMManager { get; }

        Uri NodeUri { get; }
    }

    public class TcPDMManagerEventData : TiPDMManagerEventData
    {
        public TcPDMManagerEventData(TiPDMManager pdmManager, Uri nodeUri)
        {
            PDMManager = pdmManager;
            NodeUri = nodeUri;
        }

        public TiPDMManager PDMManager { get; }

        public Uri NodeUri { get; }
    }
}
