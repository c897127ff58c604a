/*
 * Sets the anchor face of the running auto conversion from the current selection. The command is
 * enabled only while a conversion runs and exactly one face is selected, and executing it passes
 * that face's master to the view model.
 */
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.CADValidator;

namespace Valdano.DradaRio.BoostDesign.ReactorViews
{
    /// <summary>
    /// Makes the selected face the anchor face of the auto conversion in progress.
    /// </summary>
    public class TcAutoConvertSetAnchorFaceBySelectCmd : CommandCapsule
    {
        public TcAutoConvertSetAnchorFaceBySelectCmd()
            : base("AutoConvertSetAnchorFaceBySelectCmd")
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            var face = GetSelectedFace();
            // Both are checked again here instead of relying on OnUpdate, so executing with no
            // conversion or no single selected face does nothing.
            if (TcAutoConvertViewModel.Current != null && face != null)
            {
                TcAutoConvertViewModel.Current.SetAnchorFace(face);
            }

            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            command.IsEnabled = TcAutoConvertViewModel.Current != null && GetSelectedFace() != null;
        }

        private static DesignFace GetSelectedFace()
        {
            var window = Window.ActiveWindow;
            if (window == null)
            {
                return null;
            }

            var selection = window.ActiveContext.Selection.OfType<IDesignFace>().ToList();
            // Exactly one face must be selected to say which one is the anchor.
            return selection.Count == 1 ? selection[0].Master : null;
        }
    }
}
