/*
 * Runs an interactive sheet-metal conversion tool that walks through the components of the
 * document's main part one at a time. When enabled, it builds a view model over the main part and
 * five commands that share it, and places their buttons in the tool guide. It shows only the view
 * model's current component, and re-runs that whenever the view model reports a property change.
 * Cleanup steps are queued on activation and drained on disable or when the window is agreed to
 * close, whichever comes first.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.BoostDesign.Commands.SMIT;
using Valdano.DradaRio.CoreComponents.Interface.MVVM;
using Valdano.DradaRio.RepairInfrastructure;
using Valdano.DradaRio.RepairInfrastructure.SMIT;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW.Helper;
using Window = SpaceClaim.Api.V16.Window;

#endregion

namespace Valdano.DradaRio.BoostDesign.Tools
{
    public class TcSMITool : Tool
    {
        /// <summary>
        /// Keeps the launching command so its checked state can follow the tool's enabled state.
        /// </summary>
        public TcSMITool(Command command)
            : base(InteractionMode.Gesture)
        {
            mCommand = command;
        }

        protected override void OnEnable(bool enable)
        {
            if (enable)
            {
                // A new view model is built on every enable, so state from an earlier activation
                // is not carried over.
                mViewModel = new TcSMITViewModel(Window.Document.MainPart);

                mBackwardCommand = new TcSMITBackwardCommand(mViewModel);
                mBackwardCommand.Initialize();

                mConvertAllCommand = new TcSMITConvertAllCommand(mViewModel);
                mConvertAllCommand.Initialize();

                mForwardCommand = new TcSMITForwardCommand(mViewModel);
                mForwardCommand.Initialize();

                mMarkSheetMetalCommand = new TcSMITMarkSheetMetalCommand(mViewModel);
                mMarkSheetMetalCommand.Initialize();

                mUnMarkSheetMetalCommand = new TcSMITUnMarkSheetMetalCommand(mViewModel);
                mUnMarkSheetMetalCommand.Initialize();

                var toolGuideLayout = new ToolGuideLayout();
                // Three button groups appear in the tool guide: backward/forward navigation,
                // mark/unmark sheet metal, and convert-all on its own.
                toolGuideLayout.AddButtonGroup(2, mBackwardCommand.Command, mForwardCommand.Command);
                toolGuideLayout.AddButtonGroup(2, mMarkSheetMetalCommand.Command, mUnMarkSheetMetalCommand.Command);
                toolGuideLayout.AddButtonGroup(1, mConvertAllCommand.Command);
                SetToolGuideLayout(toolGuideLayout);

                // Cleared here so that a close flag from an earlier activation cannot suppress the
                // visibility reset or summary messages in this one.
                mIsWindowClosing = false;

                OnActivated();

                // Set after events are subscribed, so any change notification it raises reaches
                // the handler with the value false, and no summary is logged.
                mViewModel.LogSummary = false;
            }
            else
            {
                // The commands are deleted before the cleanup queue runs.
                mBackwardCommand.Command.Delete();
                mConvertAllCommand.Command.Delete();
                mForwardCommand.Command.Delete();
                mMarkSheetMetalCommand.Command.Delete();
                mUnMarkSheetMetalCommand.Command.Delete();

                OnDeactivated();
            }

            mCommand.IsChecked = enable;
            base.OnEnable(enable);
        }

        private void OnActivated()
        {
            // Queue order matters: visibility is restored first, then events are detached.
            mCleanupOperations.Enqueue(ResetVisibility);
            mCleanupOperations.Enqueue(UnSubscribeEvents);

            HighlightCurrentComponent();

            SubscribeEvents();
        }

        private void OnDeactivated()
        {
            // Drains the queue until it is empty, so a second call finds nothing to run. After a
            // window close has already cleaned up, a later disable does no cleanup work.
            while (mCleanupOperations.Any())
                mCleanupOperations.Dequeue()();
        }

        private void SubscribeEvents()
        {
            Window.WindowCloseAgreed += OnWindowCloseAgreed;
            mViewModel.PropertyChanged += DataContext_StateChanged;
        }

        private void UnSubscribeEvents()
        {
            Window.WindowCloseAgreed -= OnWindowCloseAgreed;
            mViewModel.PropertyChanged -= DataContext_StateChanged;
        }

        private void LogSummary()
        {
            var componentStatuses = mViewModel.ComponentStatuses.ToList();
            // Each status is counted into at most one of the three totals.
            var skippedCount = componentStatuses.Count(x => x.Equals(TeSMITComponentStatus.Skipped));
            var convertedWithErrorsCount = componentStatuses.Count(x => x.Equals(TeSMITComponentStatus.ConvertedWithErrors));
            var convertedCount = componentStatuses.Count(x => x.Equals(TeSMITComponentStatus.Converted));

            // No messages are reported while the window is closing.
            if (!mIsWindowClosing)
            {
                TcMessageUtility.ReportStatus(23311020, Common.Infrastructure.Logging.TeMessageType.Information);
                TcMessageUtility.ReportStatus(23311021, Common.Infrastructure.Logging.TeMessageType.Information, skippedCount.ToString(), convertedWithErrorsCount.ToString(), convertedCount.ToString());
            }
        }

        private void ResetVisibility()
        {
            // Skipped on window close, so the closing document's visibility is not changed.
            if (!mIsWindowClosing)
            {
                TcKernel.Execute("RestoreState", new TdCommandTask(() =>
                {
                    // Makes every descendant part visible again, undoing the isolation applied
                    // while stepping through components.
                    var allDescendants = Window.Document.MainPart.GetDescendants<IPart>();
                    foreach (var child in allDescendants)
                    {
                        TcSpaceClaimVisibilityUtils.SetVisible(child, true);
                    }
                }));

                Window.SetProjection(ViewProjection.Trimetric.Inverse, true, true);
            }
        }

        private void DataContext_StateChanged(object sender, TcPropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            switch (propertyName)
            {
                // The summary is written only when the flag changes to true.
                case "LogSummary":
                    if (mViewModel.LogSummary)
                        LogSummary();
                    break;
                default:
                    // Any other property change, such as moving to another component, refreshes
                    // which part is shown.
                    HighlightCurrentComponent();
                    break;
            }
        }

        private void HighlightCurrentComponent()
        {
            // Without applicable components, visibility is left unchanged.
            if (!mViewModel.HasApplicableComponents)
                return;

            var currentPart = mViewModel.Current;
            var allDescendants = Window.Document.MainPart.GetDescendants<IPart>();
            TcKernel.Execute("SetVisibility", new TdCommandTask(() =>
            {
                bool headFound = false;
                foreach (var child in allDescendants)
                {
                    // Only the first descendant whose master equals the current part is shown, and
                    // every other one is hidden. Example: with descendants A, B1 and B2, where B1
                    // and B2 share the current master, only B1 stays visible.
                    Boolean isCurrentPart = !headFound && child.Master.Equals(currentPart);
                    if (isCurrentPart)
                        headFound = true;

                    TcSpaceClaimVisibilityUtils.SetVisible(child, isCurrentPart);
                }
            }));

            Window.SetProjection(ViewProjection.Trimetric.Inverse, true, true);
            // Zooming to extents after hiding the others fits the view to the single visible part.
            Window.ZoomExtents();
        }

        private void OnWindowCloseAgreed(object sender, SubjectEventArgs<Window> e)
        {
            // Setting this before deactivating makes the cleanup skip the visibility reset.
            mIsWindowClosing = true;
            OnDeactivated();
        }

        private readonly Command mCommand;
        private readonly Queue<Action> mCleanupOperations = new Queue<Action>();

        private TcSMITViewModel mViewModel;
        private bool mIsWindowClosing { get; set; }

        private TcSMITBackwardCommand mBackwardCommand;
        private TcSMITConvertAllCommand mConvertAllCommand;
        private TcSMITForwardCommand mForwardCommand;
        private TcSMITMarkSheetMetalCommand mMarkSheetMetalCommand;

        private TcSMITUnMarkSheetMetalCommand mUnMarkSheetMetalCommand;
    }
}
