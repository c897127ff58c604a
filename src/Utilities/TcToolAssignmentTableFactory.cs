using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.Common.InfrastructureInterface;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    /// <summary>
    /// ToolAssignment table factory
    /// </summary>
    public class TcToolAssignmentTableFactory : TiToolAssignmentTableFactory, TiAppRegistry
    {
        /// <summary>
        /// Create tool assignment table on tool holder
        /// </summary>
        /// <param name="isBrief">The brief flag passed on to the table helper</param>
        /// <param name="plane">The plane on which the table should be created</param>
        /// <param name="location">Location of the table</param>
        /// <returns>The created table</returns>
        public Table CreateToolAssignmentTable(bool isBrief, Plane plane, PointUV location)
        {
            // The table is created through the shared helper; this class only exposes it through
            // the factory interface.
            return TcBendToolAssignmentTableHelper.CreateToolAssignmentTable(isBrief, plane, location);
        }

        /// <inheritdoc />
        public void CleanupStartupComponent()
        {
        }

        /// <inheritdoc />
        public void InitializeStartupComponent()
        {
        }
    }
}
