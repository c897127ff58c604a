/*
 * Sets the cut processing type: the base class is configured with Te2DProcessType.CutPart, and
 * execution updates the type before the base command runs.
 */
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcCutProcessingTypeCommand : TcProcessingTypeBaseCommand
    {
        public TcCutProcessingTypeCommand() : base("CutProcessingTypeCommand", Te2DProcessType.CutPart)
        {
        }

        protected override void OnExecute(global::SpaceClaim.Api.V16.Command command, global::SpaceClaim.Api.V16.ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            // The update runs before base.OnExecute, so the base execution runs after the new type
            // is applied.
            UpdateProcessingType();
            base.OnExecute(command, context, buttonRect);
        }
    }
}
