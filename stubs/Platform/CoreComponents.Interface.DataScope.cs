// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.DataScope): a small working replacement holding only the members the add-in calls.
using System;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.CoreComponents.Interface.DataScope
{
    public interface TiDataScope
    {
        Uri RootPartUri { get; }

        T GetPDMObject<T>() where T : TcPDMObject;
    }
}
