/*
 * Activates the layout-assistant tool on the active window; execution does not chain to the base
 * class.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;
using static Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.TcPartExtensions;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcLayoutAssistantCommand : TcLaPuProcessingBaseCommand
    {
        public TcLayoutAssistantCommand() : base("LayoutAssistantCmd")
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            (Window.ActiveWindow).SetTool(new TcLayoutAssistantTool());
        }

        protected override void OnUpdate(Command command)
        {
            // Starts disabled, so any early return below leaves the command off: no window, no
            // document, a document with a blank path, or no main part. Otherwise the command is
            // enabled only when the main part has 2D sketches.
            command.IsEnabled = false;

            var window = Window.ActiveWindow;
            if (window == null || window.Document == null || string.IsNullOrWhiteSpace(window.Document.Path) ||
                window.Document.MainPart == null)
            {
                return;
            }

            command.IsEnabled = window.Document.MainPart.Has2DSketches();
        }
    }
}
