using System.Linq;
using SystemWindowsForms = System.Windows.Forms;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;
using Valdano.DradaRio.SystemFW;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.PunchTools
{
	/// <summary>
	/// Select VLG file command implementations
	/// </summary>
	public class TcSelectVlgFileCmd : CommandCapsule
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TcSelectVlgFileCmd"/> class.
		/// </summary>
		public TcSelectVlgFileCmd()
			: base("SelectVlgFileCmd")
		{
		}

		/// <summary>
		/// Handles the command when the user clicks on the select file button
		/// </summary>
		/// <param name="command">The command being executed</param>
		/// <param name="context">The context containing the command.</param>
		/// <param name="buttonRect">The location of the button that the command came from.</param>
		protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
		{
			// The template tool must be active before the dialog, since the chosen path is written
			// to its data context.
			if (!(Window.ActiveWindow.ActiveTool is Tc2DTemplateTool))
			{
				Window.ActiveWindow.SetTool(new Tc2DTemplateTool(command));
			}

			using (var dialog = new SystemWindowsForms.OpenFileDialog())
			{
				dialog.Title = Resources.BoostDesignCommands.TcSelectVlgFileCmd_FileDialogTitle;
				var settings = new TcFileDialogInitialDirectory(TcFileDialogInitialDirectory.TeFileType.ToolDrawingsVlg, TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>());
				var initialDirectory = settings.InitialDirectory;
				// A blank saved directory falls back to the product drawings folder.
				if (string.IsNullOrWhiteSpace(initialDirectory))
				{
					initialDirectory = TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>().GetDrawingsPath();
				}

				dialog.InitialDirectory = initialDirectory;

				// With extension "*.vlg;" the filter becomes "Name (*.vlg)|*.vlg;".
				dialog.Filter = GetFileType(Resources.BoostDesignCommands.TcSelectVlgFileCmd_FileFilterName, "*.vlg;");

				// Nonexistent file names are rejected by the dialog itself.
				dialog.CheckFileExists = true;

				if (dialog.ShowDialog(Application.MainWindow) == SystemWindowsForms.DialogResult.OK)
				{
					(Tool.DataContext as Tc2DTemplateToolViewModel).FilePath = dialog.FileName;
					// The chosen folder is stored so the next dialog opens there.
					settings.InitialDirectory = System.IO.Path.GetDirectoryName(dialog.FileName);
					settings.Save();
				}
			}
		}

		/// <summary>
		/// Gets the specific string with the specific file format.
		/// </summary>
		/// <param name="fileType">Specifies the file type.</param>
		/// <param name="extn">Specifies the extension.</param>
		/// <returns>string which has been formatted</returns>
		private static string GetFileType(string fileType, string extn)
		{
			// Trailing semicolons are trimmed only from the displayed part; the pattern part keeps
			// them.
			return string.Format("{0} ({1})|{2}", fileType, extn.TrimEnd(new[] { ';' }), extn);
		}

		/// <summary>
		/// Gets the current Active Tool.
		/// </summary>
		protected internal static Tc2DTemplateTool Tool
		{
			get
			{
				// Yields null when no window is open or another tool is active.
				return Window.ActiveWindow is Window window ? window.ActiveTool as Tc2DTemplateTool : null;
			}
		}
	}
}
