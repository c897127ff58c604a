using System;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.BoostDesign.CADValidator
{
    /// <summary>
    /// Holds the strategy that finds the anchor face of a part when none is marked.
    /// </summary>
    public class TcAnchorFaceAlgorithmContext
    {
        public Func<Part, DesignFace> AnchorFaceFindStrategy { get; set; }

        /// <summary>
        /// The anchor face the strategy finds for the part, or null without a strategy or part.
        /// </summary>
        public DesignFace GetAnchorFace(Part part, TcCADPartGeometry cadGeometry)
        {
            return part == null || AnchorFaceFindStrategy == null ? null : AnchorFaceFindStrategy(part);
        }
    }
}
