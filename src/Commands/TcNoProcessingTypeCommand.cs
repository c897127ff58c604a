/*
 * Follows the same pattern as the mark-geometry command, but with Te2DProcessType.Invalid.
 * Execution calls UpdateProcessingType, which passes Invalid as the processing type to the view
 * model's mark call, and then runs the base execution.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcNoProcessingTypeCommand : TcProcessingTypeBaseCommand
    {
        public TcNoProcessingTypeCommand()
            : base("NoProcessingTypeCommand", Te2DProcessType.Invalid)
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            UpdateProcessingType();
            base.OnExecute(command, context, buttonRect);
        }
    }
}
