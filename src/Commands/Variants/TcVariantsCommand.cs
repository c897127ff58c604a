/*
 * Creates action-list variants from two choices the user makes in sequence: first a single variant
 * file, then one or more variable files picked in the same dialog. Both are handed to
 * TcVariantsCreator.Create. An argument error reports a fixed status message, and an
 * invalid-operation error reports the exception's own message. Cancelling either dialog ends the
 * command without creating anything.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;


namespace Valdano.DradaRio.BoostDesign.Commands.Variants
{
    public class TcVariantsCommand : CommandCapsule
    {
        public TcVariantsCommand() : base("VariantsCommand")
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = true;
            base.OnInitialize(command);
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            var openDialog = new OpenFileDialog();
            var applicationSettingsManager = TcComponentRegistry.Instance
                .GetRegisteredComponent<TiApplicationSettingsManager>();
            var initDirectory =
                new TcFileDialogInitialDirectory(
                    TcFileDialogInitialDirectory.TeFileType.eActionListVariantInitialDirectory,
                    applicationSettingsManager);
            openDialog.InitialDirectory = initDirectory.InitialDirectory;
            openDialog.Filter = CadViewResources.ActionListVariantFileFilter;
            if (DialogResult.OK == openDialog.ShowDialog())
            {
                var actionListVariantFile = openDialog.FileName;
                // The folder is saved right after the first choice, so it is kept even if the
                // second dialog is cancelled or creation fails.
                initDirectory.InitialDirectory = Path.GetDirectoryName(actionListVariantFile);
                initDirectory.Save();

                // Reconfigures the same dialog for the second step, with multiple selection and
                // the variable-file filter.
                openDialog.Multiselect = true;
                openDialog.Filter = CadViewResources.ActionListVaiableFileFilter;
                if (DialogResult.OK == openDialog.ShowDialog())
                {
                    var variableFiles = openDialog.FileNames;
                    // Only these two exception types are caught; any other exception from Create
                    // propagates out of OnExecute.
                    try
                    {
                        TcVariantsCreator.Create(actionListVariantFile, variableFiles);
                    }
                    catch (ArgumentException)
                    {
                        TcMessageUtility.ReportStatus(23311022);
                    }
                    catch (InvalidOperationException invalidOperationException)
                    {
                        TcMessageUtility.ReportStatus(invalidOperationException.Message);
                    }
                }
            }
        }
    }
}
