// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.WrapperObjects): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.CoreComponents.Interface.Geometry;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.WrapperObjects
{
    // Joins a process data object to the host objects that show it.
    public class TcPdmDocObjectWrapper
    {
        public TcPdmDocObjectWrapper(TcPDMObject pdmObject, IEnumerable<IDocObject> docObjects, IEnumerable<IDocObject> representativeDocObjects)
        {
            PDMObject = pdmObject;
            DocObjects = docObjects?.ToList() ?? new List<IDocObject>();
            RepresentativeDocObjects = representativeDocObjects?.ToList() ?? new List<IDocObject>();
        }

        public TcPDMObject PDMObject { get; }
        public IList<IDocObject> DocObjects { get; }
        public IList<IDocObject> RepresentativeDocObjects { get; }

        public virtual void SetVisibility(bool visible)
        {
            foreach (var obj in DocObjects.OfType<DocObject>())
            {
                obj.SetVisibility(null, visible);
            }
        }

        public virtual void SetColor(Color color)
        {
            foreach (var obj in DocObjects.OfType<DocObject>())
            {
                obj.SetColor(null, color);
            }
        }

        public virtual TiGeometry GetGeometry() => null;
        public virtual bool IsMovable() => false;
    }
}
