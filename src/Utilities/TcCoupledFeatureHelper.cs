/*
 * Widens a set of bend features with the bends that the CAD part reports as coupled to them,
 * keeping each bend once.
 */
namespace Valdano.DradaRio.BoostDesign.Utilities
{
    using System.Collections.Generic;
    using System.Linq;

    using Valdano.DradaRio.CADInfrastructure;
    using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

    public static class TcCoupledFeatureHelper
    {
        public static IEnumerable<TcCADBendFeature> GetCoupledFeatures(IEnumerable<TcCADBendFeature> features, TcCADPart cadPart)
        {
            List<TcCADBendFeature> inputFeatures = features.ToList();
            // Iterates the original features, not the growing list, so coupling is followed only
            // one level: with A coupled to B and B to C, input [A] yields [A, B].
            foreach (var feature in features)
            {
                // The Contains test skips bends already in the result, but repeats present in the
                // input itself are kept by the ToList copy.
                foreach (var coupledFeature in cadPart.IsCoupledBend(feature).Where(coupledBend => !inputFeatures.Contains(coupledBend)))
                {
                    inputFeatures.Add(coupledFeature);
                }
            }

            return inputFeatures;
        }

        public static IEnumerable<TcCADBendFeature> GetCoupledFeatures(TcCADParam cadParams, TcCADPart cadPart)
        {
            // Only bend features from the parameter's feature list take part.
            return GetCoupledFeatures(cadParams.CADFeatureList.OfType<TcCADBendFeature>().ToList(), cadPart);
        }
    }
}
