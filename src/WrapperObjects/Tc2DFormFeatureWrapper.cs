/*
 * Wraps a 2D form feature so the document object framework can handle it like other wrapped
 * objects. Requests to change visibility and colour are accepted and ignored. The geometry offered
 * is the first profile curve, and the object reports itself as movable.
 */
using SpaceClaim.Api.V16;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Valdano.DradaRio.CoreComponents.Interface.Geometry;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.WrapperObjects;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.WrapperObjects
{
    public class Tc2DFormFeatureWrapper : TcPdmDocObjectWrapper
    {
        private readonly Tc2DFormFeature mFeature;

        internal Tc2DFormFeatureWrapper(
            TcPDMObject pdmObject,
            IEnumerable<IDocObject> docObject,
            IEnumerable<IDocObject> representativeDocObjects)
            : base(pdmObject, docObject, representativeDocObjects)
        {
            // pdmObject is expected to be a Tc2DFormFeature, because as gives null for any other
            // type and GetGeometry reads mFeature without a check.
            mFeature = pdmObject as Tc2DFormFeature;
        }

        public override void SetVisibility(bool visible)
        {
        }

        public override void SetColor(Color color)
        {
        }

        public override TiGeometry GetGeometry()
        {
            // Only the first curve is exposed; FirstOrDefault returns null when there are no
            // profile curves.
            return mFeature.ProfileCurves.FirstOrDefault();
        }

        public override bool IsMovable()
        {
            return true;
        }
    }
}
