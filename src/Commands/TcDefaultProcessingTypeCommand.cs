/*
 * Resets objects to the default processing type. It passes the active window's current selection
 * to the base class's RemoveProcessingType, and the base is configured with
 * Te2DProcessType.Default.
 */
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using SpaceClaim.Api.V16.Geometry;
using Window = SpaceClaim.Api.V16.Window;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcDefaultProcessingTypeCommand : TcProcessingTypeBaseCommand
    {
        public TcDefaultProcessingTypeCommand() : base("DefaultProcessingTypeCommand", Te2DProcessType.Default)
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            // The selection is read at execute time from the active window's context, so only the
            // objects selected when the command runs are reset. Removal finishes before
            // base.OnExecute is called.
            var activeSelection = Window.ActiveWindow.ActiveContext.Selection;
            RemoveProcessingType(activeSelection);
            base.OnExecute(command, context, buttonRect);
        }
    }
}
