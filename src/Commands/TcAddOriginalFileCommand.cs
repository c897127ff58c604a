/*
 * Menu command that gives the active CAD part an original file when it has none. The path comes
 * from the command data, or else from an open file dialog for the supported file types. An
 * existing file is imported through TcImportHelper. The command is enabled only while the active
 * document's data session holds a CAD part whose OriginalFile is empty.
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
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    /// <summary>
    /// Adds the original file to an active part that was made without one: the chosen file (or the
    /// path given as command data) is imported into the part's work piece, which makes it the
    /// part's original file.
    /// </summary>
    public class TcAddOriginalFileCommand : CommandCapsule
    {
        public TcAddOriginalFileCommand()
            : base(TcMenuCommands.AddOriginalFileCommand)
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            string path = context.Data;
            // A non-empty path passed as command data is used directly, and no dialog appears.
            if (string.IsNullOrEmpty(path))
            {
                path = AskForFile();
            }

            // A cancelled dialog gives null, and a path to a missing file is dropped, so in both
            // cases nothing is imported.
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                TcImportHelper.ImportPart(path);
            }

            base.OnExecute(command, context, buttonRect);
        }

        protected override void OnUpdate(Command command)
        {
            TcCADPart cadPart = GetCadPart();
            // Once OriginalFile is set, the command turns off.
            command.IsEnabled = cadPart != null && string.IsNullOrEmpty(cadPart.OriginalFile);
        }

        private static string AskForFile()
        {
            var settingsManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            // The dialog opens in the remembered import directory. After a pick, the folder of the
            // chosen file is saved for the next dialog.
            var initDirectory = new TcFileDialogInitialDirectory(
                TcFileDialogInitialDirectory.TeFileType.eImportDialogInitialDirectory, settingsManager);
            using (var dialog = new OpenFileDialog { Filter = TcSupportedFileTypeUtil.GetSupportedFileTypes(), InitialDirectory = initDirectory.InitialDirectory })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    // On cancel the remembered directory stays unchanged.
                    return null;
                }

                initDirectory.InitialDirectory = Path.GetDirectoryName(dialog.FileName);
                initDirectory.Save();
                return dialog.FileName;
            }
        }

        private static TcCADPart GetCadPart()
        {
            var documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
            var dataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
            // With no active document URI or no data session manager there is no part, which
            // disables the command.
            if (documentManager?.ActiveDocument?.Uri == null || dataSessionManager == null)
            {
                return null;
            }

            // The part is looked up in the TT context session; a missing session also yields null.
            TiDataSession dataSession = dataSessionManager.GetDataSession(documentManager.ActiveDocument.Uri, TeTechnologyContext.TT);
            return dataSession?.DataScope.GetPDMObject<TcCADPart>();
        }
    }
}
