using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;

namespace Valdano.DradaRio.BoostDesign.Commands.ExportPunchFormProfile
{
    /// <summary>
    /// class for TcExportPunchFormProfileCommand
    /// </summary>
    public class TcExportPunchFormProfileCommand : TcLaPuProcessingBaseCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcExportPunchFormProfileCommand"/> class.
        /// </summary>
        public TcExportPunchFormProfileCommand()
            : base("ExportPunchFormProfileCommand")
        {
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="context">The context.</param>
        /// <param name="buttonRect">The button rect.</param>
        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            // The tool is installed first; the base OnExecute then runs with that tool already
            // active.
            Window.ActiveWindow.SetTool(new TcExportPunchFormProfileTool(command));
            
            base.OnExecute(command, context, buttonRect);
        }        
    }
}
