/*
 * Imports a part, either from a path passed in the execution context or from a file the user picks
 * in an open dialog whose filter comes from TcSupportedFileTypeUtil. The work is posted to the
 * first open Windows form, so the dialog and the import start on the UI thread after OnExecute
 * returns. The import runs as a task. When it completes, the window that was active at import
 * start is zoomed to fit and the current data session's tool is reset.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.LocalizationFramework;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Licensing;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcImportPartCommand : CommandCapsule
    {
        /// <summary>
        /// Created once in the constructor, so the supported-file filter, including its license
        /// check, is computed a single time per command instance.
        /// </summary>
        private readonly OpenFileDialog mOpenDialog;

        public TcImportPartCommand()
            : base("ImportPartCommand")
        {
            mOpenDialog = new OpenFileDialog
            {
                Filter = TcSupportedFileTypeUtil.GetSupportedFileTypes()
            };
        }

        ~TcImportPartCommand()
        {
            mOpenDialog.Dispose();
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            var form = System.Windows.Forms.Application.OpenForms[0];
            // With no path in the context the user must pick a file; otherwise the context data is
            // taken as the path and imported directly.
            if (String.IsNullOrEmpty(context.Data))
            {
                Action initiateImportPart = InitiateImportPart;
                form?.BeginInvoke(initiateImportPart);
            }
            else
            {
                Action<string> importPart = ImportPart;
                form?.BeginInvoke(importPart, context.Data);
            }

            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            command.IsEnabled = TcActiveDocumentHelper.IsGadActive();

            base.OnUpdate(command);
        }

        private void InitiateImportPart()
        {
            var applicationSettingsManager = TcComponentRegistry.Instance
                .GetRegisteredComponent<TiApplicationSettingsManager>();
            var initDirectory =
                new TcFileDialogInitialDirectory(
                    TcFileDialogInitialDirectory.TeFileType.eImportDialogInitialDirectory, applicationSettingsManager);
            mOpenDialog.InitialDirectory = initDirectory.InitialDirectory;
            // On cancel nothing is imported and the stored folder is unchanged; on OK the chosen
            // file's folder is saved as the next starting folder before the import begins.
            if (mOpenDialog.ShowDialog() == DialogResult.OK)
            {
                string path = mOpenDialog.FileName;
                initDirectory.InitialDirectory = Path.GetDirectoryName(path);
                initDirectory.Save();
                ImportPart(path);
            }
        }

        private void ImportPart(string path)
        {
            TiTaskToken task = TcImportHelper.ImportPart(path);
            var windowManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiWindowManager>();
            // The window is captured at import start, so the completion callback zooms that window
            // even if another one becomes active meanwhile.
            var graphicsWindow = windowManager.ActiveWindow;

            TcComponentRegistry.Instance.GetRegisteredComponent<TiTaskBulletin>()
                .RegisterCallbackOnCompletion(task, () => HandlePostImportAction(graphicsWindow));
        }

        private void HandlePostImportAction(TiGraphicsWindow activeWindow)
        {
            activeWindow.ZoomExtents();

            var dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
            dataSession?.InteractionResourceManager.ToolManager?.ResetTool();
        }
    }
}
