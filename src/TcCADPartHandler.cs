/*
 * Acts as a custom-object handler that reports the Solid selection filter, returns null for both
 * the process data model object and the geometry, and ignores any moniker passed in.
 */
using Valdano.DradaRio.CoreComponents.Interface.CustomObjects;
using Valdano.DradaRio.CoreComponents.Interface.Geometry;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.CustomObjects;

namespace Valdano.DradaRio.BoostDesign
{
    /// <inheritdoc />
    public class TcCADPartHandler : TcCustomObjectHandler
    {
        #region Public methods

        /// <inheritdoc />
        public override TcPDMObject GetPDMObject()
        {
            // Null comes back on every call, so callers get no process data model object.
            return null;
        }

        /// <inheritdoc />
        public override TeSelectionFilterType GetSelectionFilterType()
        {
            return TeSelectionFilterType.Solid;
        }

        /// <inheritdoc />
        public override TiGeometry GetGeometry()
        {
            return null;
        }

        /// <summary>
        /// The moniker is discarded, and the class has no fields, so nothing is stored between
        /// calls.
        /// </summary>
        public override void SetMoniker(string moniker)
        {
            
        }

        #endregion
    }
}
