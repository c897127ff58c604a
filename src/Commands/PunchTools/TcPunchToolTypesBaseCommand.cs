using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.UIFramework.PropertyPanel;
using Valdano.DradaRio.BoostDesign.PunchTools;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.DesignInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SpaceClaimInfra.LaPuProcessingInfrastructure;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Interface;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Valdano.DradaRio.BoostDesign.Commands.PunchTools
{
	/// <summary>
	/// Base command for punch tool selection.
	/// </summary>
	public class TcPunchToolTypesBaseCommand : CommandCapsule
	{
		/// <summary>
		/// Enables waiting for the last init task when creating new punch tools.
		/// Needed to assure that a newly created punch does not use the data of the last created punch twice.
		/// With a second init task for every new punch it can be guaranteed that the newly created command waits for the the last initialization
		/// without blocking multiple new punch simultaneously. 
		/// </summary>
		private static Task<TcPunchToolTypesBaseCommand.TcPunchToolData> sLastInitTask;

		/// <summary>
		/// The punch tool type, which the punch tool dialog shall be initialized with.
		/// </summary>
		private readonly TeCutToolType mCutToolType;

		/// <summary>
		/// The view model.
		/// </summary>
		private TcPunchToolViewModel mViewModel;

		/// <summary>
		/// Will be true when a punch tool can be selected.
		/// </summary>
		private bool mIsAnyToolAvailable;

		/// <summary>
		/// Task delegate for execution in parallel to other tasks 
		/// </summary>
		private Task<TcPunchToolTypesBaseCommand.TcPunchToolData> mInitTask;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">The command name.</param>
		/// <param name="toolType">The tool type.</param>
		public TcPunchToolTypesBaseCommand(string name, TeCutToolType toolType)
			: base(name)
		{
			// This tool type preselects the dialog's tool type when the view model is built.
			mCutToolType = toolType;
		}

		/// <summary>
		/// Handles the command when the user clicks on punches
		/// </summary>
		/// <param name="command">The command being executed</param>
		/// <param name="context">The context containing the command.</param>
		/// <param name="buttonRect">The location of the button that the command came from.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Code Unmodified given at Migration")]
		protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
		{
			// Need to wait for folder read, database retrieval and view model initialization to complete before showing the dialog
			mInitTask.Wait();
			// The waited task has produced mViewModel, so it is not null here.
			mViewModel.SelectedToolTypeImage = command.Image;
			var pd = new TcPunchToolView(mViewModel);
			// A null result means the dialog closed without a selection; nothing is then applied.
			var result = pd.Show(Application.MainWindow.Handle);

			try
			{
				if (result != null)
				{
					// ActiveWindow is assumed present here because execution comes from an enabled
					// ribbon command.
					var tool = Window.ActiveWindow.ActiveTool as TcPunchCreationTool;
					if (tool == null)
					{
						// Any other active tool must be replaced by a TcPunchCreationTool first
						tool = new TcPunchCreationTool(Command.GetCommand("PunchCmd"));
						Window.ActiveWindow.SetTool(tool);
					}

					var dataContext = tool.DataContext as TcPunchCreationToolViewModel;
					if (dataContext != null)
					{
						// The drawing path comes from the product folder registered at run time,
						// not from the cached init data.
						var folder = TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>();
						var punchToolInfo = new TcPunchToolInfo(result, new TcPunchToolDrawingPath(folder));
						dataContext.SetPunchToolInfo(punchToolInfo);
						// Form profile data and the preview are built only for tools that have a
						// preview image.
						if (!string.IsNullOrEmpty(result.PreviewImagePath))
						{
							dataContext.CreateFormProfileData();
							var formProfileData = dataContext.PunchProfile;
							// The origin serves as the rendering position when the profile has no
							// curves.
							var position = SpaceClaim.Api.V16.Geometry.Point.Origin;
							if (formProfileData.ProfileCurves != null && formProfileData.ProfileCurves.Any())
							{
								position = formProfileData.ProfileReferencePoint;
							}

							tool.UpdateRendering(position);
						}
					}
				}
			}
			catch (System.InvalidOperationException ioex)
			{
				// Invalid operations while applying the tool are shown as a status message instead
				// of propagating to the host.
				TcMessageUtility.ReportStatus(ioex.Message);
			}

			// The base execution runs even if the dialog was cancelled or applying the tool
			// failed.
			base.OnExecute(command, context, buttonRect);
		}

		/// <summary>
		/// Called when the command should update.
		/// </summary>
		/// <param name="command">The command being executed.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Code Unmodified given at Migration")]
		protected override void OnUpdate(Command command)
		{
			// Need to wait for possible init to complete before issueing a punch command
			mInitTask.Wait();
			// Disabled by default; it becomes enabled only for a non-Gam document with at least
			// one selectable tool.
			command.IsEnabled = false;
			var documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();

			var binaryDocument = documentManager.ActiveDocument;
			if (binaryDocument != null)
			{
				// mIsAnyToolAvailable is read only after the wait above, when InitViewModel has
				// set it.
				command.IsEnabled = !documentManager.IsGamDocument(binaryDocument) && mIsAnyToolAvailable;
			}
		}

		/// <summary>
		/// Initialize the punch command.
		/// </summary>
		/// <param name="command">The Command to initialize</param>
		/// <remarks>
		/// Method needs to be invoked after loading and executing all other commands as the location of command files might not be known in the static constructor!
		/// </remarks>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Code Unmodified given at Migration")]
		protected override void OnInitialize(Command command)
		{
			// Only the first punch command reads folders and the database; later commands reuse
			// that data through a chain of tasks.
			if (sLastInitTask == null)
			{
				// No punch initialization in progress: Start new punch initialization task
				mInitTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
				{
					// The editor type is registered on the background thread before any dialog is
					// shown.
					TcCustomQualityAttruteDialogs.MRegisteredLineToolsEditor = typeof(TcPunchToolView);
					var data = ReadPunchToolData();

					return InitViewModel(data);
				});
			}
			else
			{
				// Start waiting for punch initialization task to finish
				Task<TcPunchToolTypesBaseCommand.TcPunchToolData> taskToWaitFor = TcPunchToolTypesBaseCommand.sLastInitTask;
				// Each continuation builds its own view model from the first read result, so
				// several commands share one data read without blocking the UI thread during
				// initialization.
				mInitTask = taskToWaitFor.ContinueWith(t => InitViewModel(taskToWaitFor.Result));
			}

			// Later commands chain onto this task, so each initializes after the one before it and
			// never overlaps it.
			TcPunchToolTypesBaseCommand.sLastInitTask = mInitTask;
		}

		/// <summary>
		/// Reads punch tool data from cache and file system
		/// </summary>
		/// <returns>Data needed for punch dialog in punch command</returns>
		private TcPunchToolData ReadPunchToolData()
		{
			// Reading happens on a worker thread, so the components resolved here must be
			// available before any command is initialized.
			var folder = new TcPunchToolDrawingPath(TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>());
			var cache = TcCutToolCacheBuilder.Cache(TcUnityHelper.ResolveInterface<TiCutToolUtilityFacade>("DataProviders", TeConfiguration.CommandCenter));
			var data = new TcPunchToolData()
			{
				Folder = folder,
				ToolLists = TcPunchToolViewModel.ReadToolLists(cache),
				AllTools = TcPunchToolViewModel.ReadAllTools(folder, cache),
			};
			return data;
		}

		/// <summary>
		/// Initialize view model for punch tool dialog
		/// </summary>
		/// <param name="data">View model data</param>
		/// <returns>Inputdata for further processing</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Code Unmodified given at Migration")]
		private TcPunchToolData InitViewModel(TcPunchToolData data)
		{
			// Each command owns its own view model; only the raw tool data is shared between
			// commands.
			mViewModel = new TcPunchToolViewModel(data.ToolLists, data.AllTools, data.Folder)
			{
				SelectedToolType = mCutToolType,
				RestrictToSingleStrokeTools = true,
			};
			// An empty filtered list, for example when no single-stroke tools of this type exist,
			// leaves the command disabled.
			mIsAnyToolAvailable = mViewModel.FilteredTools.Any();

			// Data is passed through unchanged so continuation tasks can reuse it.
			return data;
		}

		/// <summary>
		/// Data needed for punch dialog in punch command
		/// </summary>
		private class TcPunchToolData
		{
			/// <summary>
			/// Gets or sets complete sorted list of tools 
			/// </summary>
			public System.Collections.Generic.IEnumerable<TcSinglePunchToolViewModel> AllTools
			{
				get; set;
			}

			/// <summary>
			/// Gets or sets complete list of tools lists
			/// </summary>
			public System.Collections.Generic.IEnumerable<TiCutToolList> ToolLists
			{
				get; set;
			}

			/// <summary>
			/// Gets or sets data folder for punch tools
			/// </summary>
			public TcPunchToolDrawingPath Folder
			{
				get; set;
			}
		}
	}
}
