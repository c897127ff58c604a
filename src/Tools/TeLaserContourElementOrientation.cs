using System.ComponentModel;

using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Defines the possible segment orientation
    /// </summary>
    [TypeConverter("Valdano.DradaRio.SystemFW.Helper.TcLocalizedEnumConverter, Valdano.DradaRio.SystemFW.SystemServices")]
    [TcEnumResource(typeof(CadViewResources))]
    public enum TeLaserContourElementOrientation
    {
        /// <summary>
        /// clockwise direction.
        /// </summary>
        CLOCKWISE,

        /// <summary>
        /// counter clockwise direction
        /// </summary>
        COUNTER_CLOCKWISE
    }
}
