/*
 * Converts the view model's current part to sheet metal, records the outcome in its per-part
 * status and moves on only when conversion succeeds. The command is enabled only while there are
 * explodable parts and the current part has no sheet metal yet.
 */
using System;
using System.Drawing;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Commands.SMIT;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.RepairInfrastructure.SMIT
{
    /// <summary>
    /// Command for conversion to SM.
    /// </summary>
    public class TcSMITMarkSheetMetalCommand : TcSMITToolCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewModel">Underlying View-Model</param>
        public TcSMITMarkSheetMetalCommand(TcSMITViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <inheridoc />
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // Here conversion of single part is done.
            var currentPart = ViewModel.Current;
            // Set only on a failed conversion, this keeps the failing part selected instead of
            // moving past it.
            var hasExceptions = false;

            try
            {
                // Only InvalidOperationException is caught; any other exception leaves the status
                // unchanged and propagates.
                currentPart.ConvertToSheetMetal();
            }
            catch (InvalidOperationException ex)
            {
                TcMessageUtility.ReportStatus(ex);
                hasExceptions = true;
                ViewModel.UpdateStatus(TeSMITComponentStatus.ConvertedWithErrors);
            }

            // When conversion is error free only then move forward.
            if (!hasExceptions)
            {
                // This must run before MoveNext, because UpdateStatus applies to Current. It only
                // raises a status, so Converted replaces the initial Skipped.
                ViewModel.UpdateStatus(TeSMITComponentStatus.Converted);
                ViewModel.MoveNext(true);
            }

            base.OnExecute(command, context, buttonRect);
        }

        /// <inheridoc />
        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesign.Resources.BoostDesignCommands.SMITMarkSheetMetalCommand_ToolTip;
            command.Image = BoostDesign.Resources.BoostDesignCommands.SMITMarkSheetMetalCommand_Image;
            command.Text = BoostDesign.Resources.BoostDesignCommands.SMITMarkSheetMetalCommand_Text;
            base.OnInitialize(command);
        }

        /// <inheridoc />
        protected override void OnUpdate(Command command)
        {
            // The && short-circuit keeps Current, which calls ElementAt, from being read when
            // there are no parts.
            command.IsEnabled = ViewModel.HasApplicableComponents && ViewModel.Current.SheetMetal == null;
            base.OnUpdate(command);
        }
    }
}
