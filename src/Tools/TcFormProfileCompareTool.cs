using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.DesignInfrastructure;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

using System;
using System.Collections.Generic;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Linq;
using System.Windows.Forms;


namespace Valdano.DradaRio.BoostDesign.Tools
{
	/// <summary>
	/// Tool for comparing forms.
	/// </summary>
	public class TcFormProfileCompareTool : Tool
	{
		private readonly Command mCommand;
		private readonly Command mToolCompleteCmd;
		private readonly TiSelectionManager mSelectionManager;

		public TcFormProfileCompareTool(Command command)
			: base(InteractionMode.Solid)
		{
			mCommand = command;
			mToolCompleteCmd = Command.GetCommand("CompareFormProfileCompleteCmd");
			TiDataSession dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
			mSelectionManager = dataSession.InteractionResourceManager.SelectionManager;
		}

		/// <summary>
		/// Gets the data context for the ribbon.
		/// </summary>
		public TcFormProfileComparisonToolViewModel DataContext
		{
			get;
			private set;
		}

		/// <summary>
		/// Is executed, when the Tool gets initialized.
		/// </summary>
		protected override void OnInitialize()
		{
			ToolGuideLayout guideLayout = new ToolGuideLayout();
			guideLayout.AddButtonGroup(ButtonGroup.Buttons, mToolCompleteCmd);
			SetToolGuideLayout(guideLayout);

			// Only sheet-metal forms can be picked while this tool is active; other objects are
			// ignored by the selection.
			SelectionTypes = new[] { typeof(ISheetMetalForm), };

			mToolCompleteCmd.IsEnabled = IsToEnable();

			base.OnInitialize();
		}

		/// <summary>
		/// Is executed, when the tool is enabled/disabled.
		/// </summary>
		protected override void OnEnable(bool enable)
		{
			if (enable)
			{
				// Unsubscribing first keeps the handler attached once, even if the tool is enabled
				// repeatedly, so one click never runs the comparison twice.
				mToolCompleteCmd.Executed -= CompleteCmdExecuted;
				mToolCompleteCmd.Executed += CompleteCmdExecuted;

				this.Window.SelectionChanged += OnWindowSelectionChanged;

				// A new view model is created on every enable, so no comparison result from an
				// earlier session carries over.
				DataContext = new TcFormProfileComparisonToolViewModel();
				this.StatusText = String.Format(CadViewResources.CompareFormToolInitializeMessage);
			}
			else
			{
				mToolCompleteCmd.Executed -= CompleteCmdExecuted;

				this.Window.SelectionChanged -= OnWindowSelectionChanged;
				// Unchecks the ribbon command so its toggle state matches the tool being inactive.
				mCommand.IsChecked = false;
			}

			base.OnEnable(enable);
		}

		/// <summary>
		/// Is executed, when the mouse is clicked.
		/// </summary>
		protected override bool OnClickEvent(Point cursorPos, Line cursorRay)
		{
			// Returning false leaves clicks, drags and pickbox to the default selection handling,
			// which drives the comparison through selection changes.
			return false;
		}

		/// <summary>
		/// Is executed, when the mouse is dragged.
		/// </summary>
		protected override bool OnDragEvent(Point cursorPos, Line cursorRay)
		{
			return false;
		}

		/// <summary>
		/// Is executed, when a pickbox is used.
		/// </summary>
		protected override bool OnPickbox(ICollection<IDocObject> objects)
		{
			return false;
		}

		/// <summary>
		/// Is executed, when the mouse is moved.
		/// </summary>
		protected override bool OnMouseMove(Point cursorPos, Line cursorRay, MouseButtons button)
		{
			return base.OnMouseMove(cursorPos, cursorRay, button);
		}

		/// <summary>
		/// Returns all forms in a CAD part
		/// </summary>
		/// <returns></returns>
		private static IEnumerable<TcCADFormFeature> GetFormsInCADPart()
		{
			List<TcCADFormFeature> formsInPart = new List<TcCADFormFeature>();

			TcCADPart cadPart = null;
			TiDataSession dataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
			if (dataSession != null && dataSession.DataScope != null)
			{
				cadPart = dataSession.DataScope.GetPDMObject<TcCADPart>();
				if (cadPart != null && cadPart.Forms != null)
				{
					// Deleted forms are left out, so the position numbers used for comparison
					// count only live forms.
					formsInPart.AddRange(cadPart.Forms.Where(f => f.IsDeleted == false));
				}
			}

			return formsInPart;
		}

		/// <summary>
		/// Returns a value indicating whether the commnad should be enabled or not.
		/// </summary>
		private bool IsToEnable()
		{
			bool toEnable = false;
			// Selection is checked at the data-model level, so only forms known to the CAD part
			// enable the command, not every SpaceClaim form.
			IEnumerable<TcPDMObject> selectedObjects = mSelectionManager.GetSelectedObjects().Where(s => s is TcCADFormFeature);

			if (selectedObjects != null && (selectedObjects.Count() >= 1))
			{
				toEnable = true;
			}

			return toEnable;
		}

		/// <summary>
		/// invoked when complete command execution is triggered
		/// </summary>
		private void CompleteCmdExecuted(object sender, EventArgs eventArgs)
		{
			IEnumerable<TcCADFormFeature> selectedForms = mSelectionManager.GetSelectedObjects().OfType<TcCADFormFeature>();
			List<TcCADFormFeature> partForms = GetFormsInCADPart().ToList();

			// With no selected forms or an empty part there is nothing to number, and the view
			// model is not called.
			if (selectedForms != null && selectedForms.Any() && partForms.Any())
			{
				List<TsFormComparisonData> formsToCompare = new List<TsFormComparisonData>();
				foreach (TcCADFormFeature form in selectedForms)
				{
					// Selected forms missing from the part list, such as deleted ones, are skipped
					// rather than given a bogus number.
					if (partForms.Contains(form))
					{
						// The number is the one-based position in the part's form list; the third
						// live form in the part gets 3.
						formsToCompare.Add(new TsFormComparisonData(form.SheetMetalForm, partForms.IndexOf(form) + 1));
					}
				}

				DataContext.CompareForms(formsToCompare);
			}
		}

		/// <summary>
		/// Is executed when the selection of the window has been changed.
		/// </summary>
		private void OnWindowSelectionChanged(object sender, EventArgs e)
		{
			// The cheap window-selection check runs first; the data-model lookup in IsToEnable
			// only runs when a form is selected.
			if (Window.ActiveContext.Selection.OfType<ISheetMetalForm>().ToList().Any())
			{
				mToolCompleteCmd.IsEnabled = IsToEnable();
			}
			else
			{
				mToolCompleteCmd.IsEnabled = false;
			}
		}

	}
}
