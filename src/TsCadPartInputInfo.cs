/*
 * Gathers the input objects for one part: its CAD part, its designed, modeler and manufacturing
 * parts, its component and a data session. Each is null until set, and nothing here ties them
 * together.
 */
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign
{
    public struct TsCadPartInputInfo
    {
        public TcCADPart CadPart { get; set; }

        public Valdano.DradaRio.TechnologyUtility.TcDesignedPart DesignPart { get; set; }

        public TcComponent PartComponent { get; set; }
        public TcModelerPart ModelerPart { get; set; }
        public Valdano.DradaRio.TechnologyUtility.TcMfgPart MfgPart { get; set; }

        public Valdano.DradaRio.AppFW.MVVM.ViewModel.TiDataSession OrderDataSession { get; set; }
    }
}
