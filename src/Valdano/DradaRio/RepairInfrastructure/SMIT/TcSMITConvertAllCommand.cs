using System;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.BoostDesign.Commands.SMIT;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.RepairInfrastructure.SMIT
{
    /// <summary>
    /// Command to convert all components.
    /// </summary>
    public class TcSMITConvertAllCommand : TcSMITToolCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewModel">Underlying View-Model</param>
        public TcSMITConvertAllCommand(TcSMITViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <inheridoc />
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // Since the X,Y,Z Move controls are available on the root part we must not track it.
            // So the repair tool will trigger no Session (Undo-Redo Item) for the wizard mode.
            TcModelerPart rootPart = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument.RootPart;
            // Deactivating tracking on the root part keeps the wizard from adding undo entries.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiCadPartTrackerRepo>().Deactivate(rootPart.Name);

            // Reset first so that setting it true at the end raises a change that the summary can
            // react to.
            ViewModel.LogSummary = false;
            var currentIndex = ViewModel.GetIndex(ViewModel.Current);
            var count = ViewModel.ExplodableParts.Count();
            // Counts from the current part to the end. Example: 10 parts at index 3 gives 7 steps.
            var pendingCount = count - currentIndex;

            // Progress tracker to track a long process.
            using (var progressTracker = ProgressTracker.Create(pendingCount, 2000))
            {
                // This overlay window closes by itself in the end..
                progressTracker.UsePopupWindow = true;
                progressTracker.Title = CadViewResources.ConvertAllProgressOverlayTitle;
                var j = 1;

                for (var i = currentIndex; i < count; i++)
                {
                    // Info to update messages on overlay window.
                    progressTracker.Message = string.Format(CadViewResources.ConvertAllProgressStatusMsg, ViewModel.ExplodableParts.ElementAt(i).Name, j, pendingCount);

                    // Actual logic to fetch.
                    var currentPart = ViewModel.ExplodableParts.ElementAt(i);
                    // Each part is fetched by index on the fly, since ExplodableParts is
                    // re-evaluated and may have changed after the last conversion.
                    ConvertToSheetMetal(currentPart);

                    // On the last part no move is made; moving would just return null.
                    if (ViewModel.IsNextPossible)
                    {
                        ViewModel.MoveNext(true);
                    }

                    // Progress is also so mandatory to notify.
                    progressTracker.Progress = j;
                    j++;
                }
            }

            ViewModel.LogSummary = true;
            base.OnExecute(command, context, buttonRect);
        }

        /// <inheridoc />
        protected override void OnInitialize(Command command)
        {
            command.Hint = BoostDesign.Resources.BoostDesignCommands.SMITConvertAllCommand_ToolTip;
            command.Image = BoostDesign.Resources.BoostDesignCommands.SMITConvertAllCommand_Image;
            command.Text = BoostDesign.Resources.BoostDesignCommands.SMITConvertAllCommand_Text;
            base.OnInitialize(command);
        }

        /// <inheridoc />
        protected override void OnUpdate(Command command)
        {
            // Enabled while any explodable part is still not sheet metal, even if those parts lie
            // before the current one and the loop would not reach them.
            command.IsEnabled = ViewModel.ExplodableParts.Any(part => part.SheetMetal == null);
            base.OnUpdate(command);
        }

        private void ConvertToSheetMetal(Part currentPart)
        {
            try
            {
                if (currentPart != null && currentPart.SheetMetal == null)
                {
                    // Parts already holding sheet metal are skipped and keep their status.
                    currentPart.ConvertToSheetMetal();
                    ViewModel.UpdateStatus(TeSMITComponentStatus.Converted);
                }
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is caught; the loop goes on with the next part
                // after reporting it.
                ViewModel.UpdateStatus(TeSMITComponentStatus.ConvertedWithErrors);
                TcMessageUtility.ReportStatus(ex);
            }
        }
    }
}
