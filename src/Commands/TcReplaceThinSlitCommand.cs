/*
 * Provides a toolbar command that, when run, sets a new thin-slit replacement contour tool on the
 * active window and then calls the base command's execution. OnUpdate recomputes its enabled state
 * from the active document's first component.
 */
using System.Drawing;
using System.Linq;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;
using Valdano.DradaRio.SystemFW;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcReplaceThinSlitCommand : Tc2DTechnologyCommandBase
    {
        public TcReplaceThinSlitCommand() : base("ReplaceThinSlitCmd")
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.Image = BoostDesignCommands.ReplaceThinSlit_32x32;

            base.OnInitialize(command);
        }

        /// <summary>
        /// A fresh tool instance is created on every execution and is given this command.
        /// </summary>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            (Window.ActiveWindow).SetTool(new TcReplaceThinSlitContourTool(command));
            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            // The active document comes from the document manager in the component registry and
            // may be null, which the null-conditional access on the next line handles.
            var document = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;
            var component = document?.Components.FirstOrDefault();

            // Only the first component of the active document is checked; with no document,
            // IsEnabled becomes false, and a document without components enables it.
            command.IsEnabled = document != null && (component == null || component.Bodies.Any() || component.HasOnly2DGeometry);
        }
    }
}
