// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure): a small working replacement holding only the members the add-in calls.
using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure
{
    // Base of the laser/punch processing commands: enabled while a window shows a document.
    public abstract class TcLaPuProcessingBaseCommand : CommandCapsule
    {
        protected TcLaPuProcessingBaseCommand(string name) : base(name)
        {
        }

        public bool IsCommandEnabled => Window.ActiveWindow?.Document != null;

        public Command ExecutedCommand { get; private set; }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect) => ExecutedCommand = command;
    }

    // Base of the 2D technology commands (foil removal, thin slit): enabled while a window shows a document.
    public abstract class Tc2DTechnologyCommandBase : CommandCapsule
    {
        protected Tc2DTechnologyCommandBase(string name) : base(name)
        {
        }

        public bool IsCommandEnabled => Window.ActiveWindow?.Document != null;

        public Command ExecutedCommand { get; private set; }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect) => ExecutedCommand = command;
    }
}
