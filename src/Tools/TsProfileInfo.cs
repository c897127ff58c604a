using System.Drawing;
using SpaceClaim.Api.V16.Geometry;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// A closed sketch profile selected in the thicken up tool, with the color it is shown in.
    /// </summary>
    public class TsProfileInfo
    {
        public TsProfileInfo(Profile profile)
        {
            Profile = profile;
        }

        public Profile Profile { get; }

        public Color Color { get; set; }
    }
}
