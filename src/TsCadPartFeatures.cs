/*
 * Groups three feature sequences of a part: CAD form features, CAD bend features and 2D form
 * features. Each property stays null until it is assigned.
 */
using System.Collections.Generic;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.BoostDesign
{
    public struct TsCadPartFeatures
    {
        public IEnumerable<Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.TcCADFormFeature> CadFormFeatures { get; set; }

        public IEnumerable<Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.TcCADBendFeature> CadBendFeatures { get; set; }

        /// <summary>
        /// Holds Tc2DFormFeature items, which are a separate type from the CAD form features above.
        /// </summary>
        public IEnumerable<Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel.Tc2DFormFeature> TwoDFormFeatures { get; set; }
    }
}
