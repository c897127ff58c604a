using System.Collections.Generic;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.CoreComponents.MVVMLib;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// State of the foil removal tool: the profile curves to place and how the removal is defined
    /// (default profile, by clicks, or only by attribute).
    /// </summary>
    public class TcFoilRemovalToolViewModel : TcBaseViewModel
    {
        public IEnumerable<CurveSegment> CurveSegments { get; set; }

        public bool IsDefaultOption { get; set; }

        public bool DefineThroughClicks { get; set; }

        public bool DefineThroughJustAttribute { get; set; }
    }
}
