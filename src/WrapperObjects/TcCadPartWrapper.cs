/*
 * Wraps a CAD part for the document object framework. It forwards visibility and colour changes to
 * the part itself and offers the part's component as its geometry.
 */
using SpaceClaim.Api.V16;
using System.Collections.Generic;
using System.Drawing;
using Valdano.DradaRio.CoreComponents.Interface.Geometry;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.WrapperObjects;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.WrapperObjects
{
    /// <summary>
    /// Sealed and internal, so it cannot be derived from or used outside this assembly.
    /// </summary>
    internal sealed class TcCadPartWrapper : TcPdmDocObjectWrapper
    {
        private readonly TcCADPart mCadPart;

        internal TcCadPartWrapper(TcPDMObject pdmObject, IEnumerable<IDocObject> docObject, IEnumerable<IDocObject> representativeDocObjects)
            : base(pdmObject, docObject, representativeDocObjects)
        {
            // pdmObject is expected to be a TcCADPart, because as gives null otherwise and all
            // three overrides dereference mCadPart directly.
            mCadPart = pdmObject as TcCADPart;
        }

        public override void SetVisibility(bool visible)
        {
            mCadPart.SetVisible(visible);
        }

        public override void SetColor(Color color)
        {
            mCadPart.SetColor(color);
        }

        public override TiGeometry GetGeometry()
        {
            return mCadPart.Component;
        }
    }
}
