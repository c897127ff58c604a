using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Represents DfM(Design for Manufacturability) interaction
    /// </summary>
    public sealed class TcDfMTool : Tool
    {
        private readonly Command mCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="TcDfMTool"/> class.
        /// </summary>
        /// <param name="command">Underlying command</param>
        public TcDfMTool(Command command)
            : base(InteractionMode.Solid, InteractionMode.Sketch)
        {
            this.mCommand = command;
        }

        /// <inheritDoc />
        protected override void OnEnable(bool enable)
        {
            // Clearing Rendering on disable removes the tool's display from the window.
            if (!enable)
            {
                Rendering = null;
            }

            // Keeps the command's checked state matching the tool, so the check can be switched on
            // and off.
            mCommand.IsChecked = enable;
        }
    }
}
