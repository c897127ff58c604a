using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechInfraInterface;

namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
    /// <summary>
    /// TcCADGeometryBuilder Instantiates the TcCADPartGeometry and utilizes the geometry to perform builder activities
    /// </summary>
    public static class TcCADGeometryBuilder
    {
        /// <summary>
        /// Build method instantiates the TcCADPartGeometry and determines the status of the created geometry
        /// </summary>
        /// <param name="partComponent"> Contains the part component whose model is used to create the part CAD geometry</param>
        /// <param name="createBendGraph"> Flag to check if bend graph should be created</param>
        /// <returns>Indicates the part CAD geometry and its status</returns>
        public static TcResult<TsResultInfo, TcCADPartGeometry> Build(TcComponent partComponent, bool createBendGraph = true)
        {
            TcCADPartGeometry cadPartGeometry = TcCADPartGeometry.CreateCADPartGeometry(partComponent, createBendGraph);
            // The geometry is returned even when it is null or has no bodies, so callers must
            // check the status first. The status is Created only when the geometry exists and
            // MoveNext on Bodies succeeds, meaning at least one body is present.
            return new TcResult<TsResultInfo, TcCADPartGeometry>(
                GetCadGeometryResult(cadPartGeometry != null && cadPartGeometry.Bodies.MoveNext()),
                cadPartGeometry);
        }

        /// <summary>
        /// This method returns the status of the geometry created based on the parameter
        /// </summary>
        /// <param name="geometryStatus">Indicate the geometry creation is done or not</param>
        /// <returns> Returns proper flag to access relative string value from the resource file</returns>
        private static TsResultInfo GetCadGeometryResult(bool geometryStatus)
        {
            TeCADPartState cadPartState = (geometryStatus) ? TeCADPartState.Created : TeCADPartState.EmptyGeometry;
            // The error type is always BendGraph, whatever the createBendGraph flag or the
            // resulting state, so the state alone tells Created from EmptyGeometry.
            return new TsResultInfo(TeCADErrorType.BendGraph, cadPartState);
        }

    }
}
