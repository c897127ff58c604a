using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.BoostDesign.CADValidator;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.ReactorViews
{
    /// <summary>
    /// Completes the auto conversion in progress: converts the part to sheet metal with the picked
    /// (or automatically found) anchor face. The part's change then runs through the design
    /// reactor, which reports entities that failed to convert as auto convert problems.
    /// </summary>
    public class TcAutoConvertCompleteCmd : CommandCapsule
    {
        public TcAutoConvertCompleteCmd()
            : base("AutoConvertCompleteCmd")
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            var autoConvert = TcAutoConvertViewModel.Current;
            if (autoConvert != null)
            {
                bool converted = false;
                TcKernel.Execute("AutoConvert", new TdCommandTask(() => converted = autoConvert.Convert()));
                if (!converted)
                {
                    TcMessageUtility.ReportStatus(CadViewResources.FailureToConvertToSheetMetal);
                }

                TcAutoConvertViewModel.End();
                var startCommand = Command.GetCommand("AutoConvertCommand");
                if (startCommand != null)
                {
                    startCommand.IsChecked = false;
                }
            }

            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            command.IsEnabled = TcAutoConvertViewModel.Current != null;
        }
    }
}
