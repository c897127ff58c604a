/*
 * Reports whether an imported CAD part contains failed bends, returning false for a null part,
 * component or SpaceClaim component and otherwise deferring to TcSpaceClaimUtils.
 */
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
    public static class TcBendIdentifier
    {
        public static bool IsImportContainsFailedBends(TcCADPart cadPart)
        {
            return cadPart != null && cadPart.Component != null &&
                   cadPart.Component.SpaceClaimComponent != null &&
                   TcSpaceClaimUtils.IsImportContainsFailedBends(cadPart.Component);
        }
    }
}
