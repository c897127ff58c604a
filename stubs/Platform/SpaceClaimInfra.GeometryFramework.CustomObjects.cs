// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.CustomObjects): a small working replacement holding only the members the add-in calls.
using Valdano.DradaRio.CoreComponents.Interface.CustomObjects;
using Valdano.DradaRio.CoreComponents.Interface.Geometry;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.CustomObjects
{
    // Tells a custom object what process data, selection filter and geometry it stands for.
    public abstract class TcCustomObjectHandler
    {
        public abstract TcPDMObject GetPDMObject();
        public abstract TeSelectionFilterType GetSelectionFilterType();
        public abstract TiGeometry GetGeometry();
        public abstract void SetMoniker(string moniker);
    }
}
