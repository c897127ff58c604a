/*
 * Carries one bend feature together with the error state and type name of its upper tool and of
 * its lower tool, as a value type.
 */
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign
{
    public struct TsAssignedToolTypeStateData
    {
        /// <summary>
        /// Defaults to null in a default-constructed struct.
        /// </summary>
        public TcCADBendFeature InvalidCADBendFeature { get; set; }

        public TeToolTypeErrorState UpperToolErrorState { get; set; }
        public TeToolTypeErrorState LowerToolErrorState { get; set; }

        public string UpperToolTypName { get; set; }
        public string LowerToolTypName { get; set; }
    }
}
