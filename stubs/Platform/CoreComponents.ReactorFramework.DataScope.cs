// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.ReactorFramework.DataScope): a small working replacement holding only the members the add-in calls.
using System;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.PDMManager;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.CoreComponents.ReactorFramework.DataScope
{
    // The part of a document's process data below its root part.
    public class TcDataScope : TiDataScope
    {
        public TcDataScope(TiPDMManager pdmManager, Uri rootPartUri)
        {
            PDMManager = pdmManager;
            RootPartUri = rootPartUri;
        }

        public TiPDMManager PDMManager { get; }

        public Uri RootPartUri { get; }

        public T GetPDMObject<T>() where T : TcPDMObject => PDMManager?.GetObject<T>(RootPartUri);
    }
}
