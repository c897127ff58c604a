using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    /// <summary>
    /// Shared state checks of the 2D processing tool commands.
    /// </summary>
    internal static class Tc2DProcessingCommandsHelper
    {
        /// <summary>The tool-guide buttons of the layout assistant can be used only while a window is active.</summary>
        public static bool HandleLayoutAssistantToolGuidesEnableState()
        {
            return Window.ActiveWindow != null;
        }
    }
}
