using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.CADValidator;

namespace Valdano.DradaRio.BoostDesign.ReactorViews
{
    /// <summary>
    /// Starts the auto conversion of the active part to sheet metal. While it runs, the anchor face
    /// may be picked (AutoConvertSetAnchorFaceBySelectCmd) before the conversion is completed
    /// (AutoConvertCompleteCmd); executing the command again cancels it.
    /// </summary>
    public class TcAutoConvertCommand : CommandCapsule
    {
        public TcAutoConvertCommand()
            : base("AutoConvertCommand")
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            if (TcAutoConvertViewModel.Current != null)
            {
                TcAutoConvertViewModel.End();
            }
            else
            {
                TcAutoConvertViewModel.Begin(GetActivePart());
            }

            command.IsChecked = TcAutoConvertViewModel.Current != null;
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            var part = GetActivePart();
            // A conversion in progress ends when its part is no longer the active one.
            if (TcAutoConvertViewModel.Current != null && TcAutoConvertViewModel.Current.Part != part)
            {
                TcAutoConvertViewModel.End();
            }

            command.IsEnabled = part != null && part.SheetMetal == null && part.Bodies.Any();
            command.IsChecked = TcAutoConvertViewModel.Current != null;
        }

        internal static Part GetActivePart()
        {
            return Window.ActiveWindow?.Document?.MainPart;
        }
    }
}
