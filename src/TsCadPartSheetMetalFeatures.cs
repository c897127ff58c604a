/*
 * Holds sheet metal bends and forms in internal properties, which are readable and settable only
 * within this assembly.
 */
using System.Collections.Generic;

using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.BoostDesign
{
    public struct TsCadPartSheetMetalFeatures
    {
        internal IEnumerable<TcSheetMetalBend> SheetMetalBends { get; set; }

        internal IEnumerable<TcSheetMetalForm> SheetMetalForms { get; set; }
    }
}
