/*
 * Hands interaction to a tool. On execute, the active window's tool becomes a new
 * TcFailedUnfoldHighlightTool, which is given this command.
 */
using Valdano.DradaRio.BoostDesign.Tools;
using SCApi = SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcFailedUnfoldHighlightCommand : SCApi.Extensibility.CommandCapsule
    {
        public TcFailedUnfoldHighlightCommand() : base("FailedUnfoldHighlightCmd")
        {
        }

        protected override void OnExecute(SCApi.Command command, SCApi.ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            SCApi.Window.ActiveWindow.SetTool(new TcFailedUnfoldHighlightTool(command));
        }
    }
}
