using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.Tools;

namespace Valdano.DradaRio.BoostDesign.Commands.TwoDimensionPartIdentification
{
    /// <summary>
    /// Base of the tool guide commands of the part identification tool.
    /// </summary>
    public class TcPartIdentficiationToolBaseCmd : CommandCapsule
    {
        protected TcPartIdentficiationToolBaseCmd(string name)
            : base(name)
        {
        }

        /// <summary>The active part identification tool, or null.</summary>
        protected static TcPartIdentificationTool PartIdentificationTool => Window.ActiveWindow?.ActiveTool as TcPartIdentificationTool;
    }
}
