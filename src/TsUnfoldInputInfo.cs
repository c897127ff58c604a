/*
 * Bundles a CAD part, a CAD validator and a modeler part; each is null until assigned.
 */
using Valdano.DradaRio.BoostDesign.CADValidator;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign
{
    public struct TsUnfoldInputInfo
    {
        public TcCADPart CadPart { get; set; }

        public TcCADValidator CADValidator { get; set; }

        public TcModelerPart ModelerPart { get; set; }
    }
}
