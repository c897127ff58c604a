/*
 * Marks the current selection with the 2D normal processing type. The constructor hands
 * Te2DProcessType._2dNormal to TcProcessingTypeBaseCommand, and execution applies it through
 * UpdateProcessingType before the base execution runs.
 */
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcMarkGeometryCommand : TcProcessingTypeBaseCommand
    {
        public TcMarkGeometryCommand()
            : base("MarkGeometryCommand", Te2DProcessType._2dNormal)
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            UpdateProcessingType();
            base.OnExecute(command, context, buttonRect);
        }
    }
}
