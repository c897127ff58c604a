/*
 * Exports selected faces, edges, curves and notes as a 2D template file placed relative to a
 * picked reference point, and saves selected sheet-metal form features as 3D form templates.
 * Tool-guide commands switch the tool between an entity-selection mode and a reference-point mode.
 * In reference-point mode, mouse moves preview the point on the current section plane, and a click
 * or Return fixes it. Fixing the point also captures and orients mSectionPlane, re-resolves
 * deleted entries and restores the selection. The complete command then rebuilds the export data
 * from the selection, checks coplanarity against mSectionPlane, asks for a file name and writes
 * the file. Every handler reads the view model created in OnInitialize without null checks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.ViewManagement;
using Ts2D = Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ImportExport.Api;
using Ts3D = Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using SpaceClaimCommand = SpaceClaim.Api.V16.Command;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Point = SpaceClaim.Api.V16.Geometry.Point;
using Plane = SpaceClaim.Api.V16.Geometry.Plane;
using Direction = SpaceClaim.Api.V16.Geometry.Direction;
using Vector = SpaceClaim.Api.V16.Geometry.Vector;
using Line = SpaceClaim.Api.V16.Geometry.Line;
using Color = System.Drawing.Color;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.AppFW.BaseFramework.Selection;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;
using Valdano.DradaRio.Common.Infrastructure.Logging;

namespace Valdano.DradaRio.BoostDesign.Tools
{
	/// <summary>
	/// Handles user actions for creating 2D template with the help of tool guides bar.
	/// </summary>
	public class TcExportPunchFormProfileTool : TcLaPuProcessingToolBase
	{
		#region Member

		/// <summary>
		/// The command that launched this tool; OnEnable keeps its checked state equal to the
		/// tool's enabled state.
		/// </summary>
		private readonly SpaceClaimCommand mCommand;
		/// <summary>
		/// The checked states of this command and mSelectEntitiesCmd are always set as an opposite
		/// pair, so exactly one of the two modes is active.
		/// </summary>
		private readonly SpaceClaimCommand mSelectReferencePointCmd;
		private readonly SpaceClaimCommand mSelectEntitiesCmd;
		private readonly SpaceClaimCommand mExportPunchFormToolCompleteCmd;

		/// <summary>
		/// The same instance is also assigned to DataContext. It holds the export dictionary,
		/// notes, forms and the optional reference point that are shared by all handlers.
		/// </summary>
		private TcExportPunchFormProfileToolViewModel mDataContext;

		private readonly TiSelectionManager mSelectionManager;
		/// <summary>
		/// The face last used for readouts. OnMouseMove refreshes it, RenderRefPoint may replace
		/// it, and OnReadoutEdited reads it to map a typed value back to a point.
		/// </summary>
		private IDesignFace mSketcherFace;

		#endregion Member

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TcExportPunchFormProfileTool" /> class.
		/// </summary>
		/// <param name="command"></param>
		public TcExportPunchFormProfileTool(SpaceClaimCommand command)
			: base(InteractionMode.Solid, InteractionMode.Default)
		{
			mCommand = command;
			mSelectEntitiesCmd = SpaceClaimCommand.GetCommand("SelectEntitiesCmd");
			mSelectReferencePointCmd = SpaceClaimCommand.GetCommand("SelectReferencePointCmd");
			mExportPunchFormToolCompleteCmd = SpaceClaimCommand.GetCommand("ExportPunchFormToolCompleteCmd");
			var currentDataSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
			mSelectionManager = currentDataSession.InteractionResourceManager.SelectionManager;
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// A new style object is built on each read, so callers never share or change one instance.
		/// </summary>
		private static GraphicStyle ReferencePointStyle
		{
			get
			{
				return new GraphicStyle
				{
					TextColor = Color.Black,
					FillColor = Color.Red
				};
			}
		}

		private static GraphicStyle FormStyle
		{
			get
			{
				return new GraphicStyle
				{
					FillColor = Color.Black,
					LineColor = Color.DarkBlue,
					LineWidth = 4f
				};
			}
		}

		/// <summary>
		/// An oriented copy of the base SectionPlane, captured only when a reference point is
		/// placed. The export and both coplanarity checks use this copy, not the live SectionPlane.
		/// </summary>
		private Plane mSectionPlane { get; set; }

		#endregion Properties

		#region Protected Methods

		/// <summary>
		/// Handles, if tool is activated/ deactivated.
		/// </summary>
		/// <param name="enable">Is tool activated?</param>
		protected override void OnEnable(bool enable)
		{
			// The complete handler is removed before it is added, so repeated enabling leaves it
			// subscribed only once.
			if (enable)
			{
				mSelectEntitiesCmd.IsChecked = true;
				mSelectReferencePointCmd.IsChecked = false;
				mSelectEntitiesCmd.Executed += SelectEntitiesExecuted;
				mSelectReferencePointCmd.Executed += SelectReferencePointCmdExecuted;
				mExportPunchFormToolCompleteCmd.Executed -= CompleteCmdExecuted;
				mExportPunchFormToolCompleteCmd.Executed += CompleteCmdExecuted;
				RegisterCommandEvent();
			}
			else
			{
				// Every handler added on enable is removed here, so a disabled tool stops reacting
				// to the shared commands.
				mSelectEntitiesCmd.Executed -= SelectEntitiesExecuted;
				mSelectReferencePointCmd.Executed -= SelectReferencePointCmdExecuted;
				mExportPunchFormToolCompleteCmd.Executed -= CompleteCmdExecuted;
				UnRegisterCommandEvent();
			}

			mCommand.IsChecked = enable;
			base.OnEnable(enable);
		}

		/// <summary>
		/// Handles, when tool is loaded.
		/// </summary>
		protected override void OnInitialize()
		{
			// The selection and reference-point commands share a two-button group, and the
			// complete command gets its own group.
			var toolGuideLayout = new ToolGuideLayout();
			toolGuideLayout.AddButtonGroup(2, mSelectEntitiesCmd, mSelectReferencePointCmd);
			toolGuideLayout.AddButtonGroup(1, mExportPunchFormToolCompleteCmd);

			Window.ActiveWindow.InteractionMode = InteractionMode.Solid;
			SetToolGuideLayout(toolGuideLayout);

			// The collections start empty rather than null, because later methods call Any() and
			// Clear() on them directly.
			mDataContext = new TcExportPunchFormProfileToolViewModel
			{
				ExportGeometryData = new Dictionary<IDocObject, List<Ts2DGeometryExportData>>(),
				Notes = new List<INote>(),
				SheetMetalForms = new List<Ts3D.TcSheetMetalForm>()
			};
			this.DataContext = mDataContext;

			// Enablement is computed from whatever is already selected when the tool starts,
			// before any pick event arrives.
			var selectedDocObj = Window.ActiveWindow.ActiveContext.Selection.ToList();

			mSelectEntitiesCmd.IsChecked = true;
			mSelectReferencePointCmd.IsEnabled = EnableReferencePointToolGuide(selectedDocObj);
			mExportPunchFormToolCompleteCmd.IsEnabled = EnableCompleteToolGuide(selectedDocObj);
			base.OnInitialize();
		}

		protected override bool OnMouseMove(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button)
		{
			// Completion is re-evaluated on every move because the selection or the reference
			// point may have changed since the last event.
			mExportPunchFormToolCompleteCmd.IsEnabled = EnableCompleteToolGuide(Window.ActiveWindow.ActiveContext.Selection.ToList());
			StatusText = mSelectReferencePointCmd.IsChecked ? CadViewResources.SelectReferencePointMessage : CadViewResources.SelectCurveOrEdges;
			if (mSelectReferencePointCmd.IsChecked)
			{
				// The previous preview is cleared first, so when SectionPlane is unset nothing
				// stays drawn.
				Rendering = null;

				if (SectionPlane != null && SectionPlane != default(Plane))
				{
					bool isSketcherFaceModified;
					mSketcherFace = UpdateSketcherFace(cursorRay, mSketcherFace, out isSketcherFaceModified);

					Point point;
					// The preview point is where the cursor ray meets the live section plane.
					// RenderRefPoint draws it and updates the readouts for the current face or
					// plane.
					SectionPlane.TryIntersectLine(cursorRay, out point);
					RenderRefPoint(point, isSketcherFaceModified);
				}
			}
			else
			{
				// In selection mode the stored state (form outline, reference point) is redrawn,
				// and readouts from reference-point mode are removed.
				Render();
				DeleteReadouts();
			}
			return base.OnMouseMove(cursorPos, cursorRay, button);
		}

		#endregion Protected Methods

		#region TcLaPuProcessingTool Members
		/// <summary>
		/// Set to mDataContext in OnInitialize; the base class sees the view model through this
		/// property.
		/// </summary>
		public override TcBaseViewModel DataContext { get; set; }

		protected override bool OnKeyDown(Keys modifiers, Keys code)
		{
			// The modifier check is made first, so Shift with any key goes to OnShiftKeyDown even
			// in reference-point mode.
			if (modifiers == Keys.Shift)
			{
				OnShiftKeyDown();
			}
			else if (code == Keys.Return && mSelectReferencePointCmd.IsChecked)
			{
				// Return is the keyboard counterpart of a click: it fixes the reference point at
				// the current cursor ray.
				CreateReferencePoint(InteractionContext.CursorRay);
			}
			return base.OnKeyDown(modifiers, code);
		}

		protected override bool OnPickbox(ICollection<IDocObject> objects)
		{
			// The reference-point command is enabled as soon as the box pick contains an edge,
			// curve, face or note. Returning false leaves the pick to the default handling.
			mSelectReferencePointCmd.IsEnabled = EnableReferencePointToolGuide(objects.ToList());
			return false;
		}


		protected override bool OnDragEvent(System.Drawing.Point cursorPos, Line cursorRay)
		{
			return false;
		}

		protected override void OnReadoutEdited(Readout readout, int field, double value)
		{
			// The typed value is turned into a point on mSketcherFace, drawn as the preview, and
			// the cursor is moved there, so the next click or Return places that point.
			var updatedPoint = GetUpdatedReadoutPosition(readout, value, mSketcherFace);
			RenderRefPoint(updatedPoint);
			EditCursorPosition(updatedPoint, this.Window);
		}

		protected override bool OnClickEvent(System.Drawing.Point cursorPos, Line cursorRay)
		{
			// Ctrl-click adds to an existing selection, so the already selected objects also count
			// toward enabling the reference-point command.
			var ctrlClick = Keyboard.Modifiers == ModifierKeys.Control;

			mSelectReferencePointCmd.IsEnabled = EnableReferencePointToolGuide(new List<IDocObject>() { Window.ActiveWindow.ActiveContext.Preselection }) ||
				(ctrlClick && EnableReferencePointToolGuide(Window.ActiveWindow.ActiveContext.Selection.ToList()));

			// The handler returns true only when a reference point is placed; otherwise the click
			// goes on to normal selection.
			if (mSelectReferencePointCmd.IsChecked)
			{
				CreateReferencePoint(cursorRay);
				return true;
			}
			return false;
		}
		#endregion

		#region private methods

		/// <summary>
		/// Builds one file-dialog filter entry. For example, fileType "X" and extn "*.vlg;" give "X
		/// (*.vlg)|*.vlg;", because the trailing semicolon is trimmed only from the visible label.
		/// </summary>
		private static string GetFileType(string fileType, string extn)
		{
			return string.Format("{0} ({1})|{2}", fileType, extn.TrimEnd(';'), extn);
		}

		/// <summary>
		/// Returns null when the data scope has no CAD part or the part has no geometry. Callers
		/// that cast or dereference the result need a loaded part.
		/// </summary>
		private static Part GetFoldedPart()
		{
			Part part = null;
			var tsPart = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession.DataScope.GetPDMObject<TcCADPart>();
			if (tsPart?.CadPartGeometry != null)
			{
				part = ((TcSpaceClaimPart)tsPart.CadPartGeometry.SpaceClaimCADPart).GetFoldedPart();
			}
			return part;
		}

		private bool EnableReferencePointToolGuide(IEnumerable<IDocObject> docObjects)
		{
			// True when at least one object is an edge, curve, face or note, the kinds that can
			// carry a 2D export.
			return docObjects.Any(obj => obj is IDesignEdge || obj is IDesignCurve || obj is IDesignFace || obj is INote);
		}

		private bool EnableCompleteToolGuide(IEnumerable<IDocObject> docObjects)
		{
			// The 2D path needs both a qualifying object and a placed reference point. A selected
			// form feature alone is enough for the 3D template path.
			if (docObjects.Any(obj => obj is IDesignEdge || obj is IDesignCurve || obj is IDesignFace || obj is INote))
			{
				if (mDataContext.ReferencePoint.HasValue)
				{
					return true;
				}
			}

			var isFormSelected = mSelectionManager.GetSelectedObjects().Any(s => s is TcCADFormFeature);
			return isFormSelected;
		}

		/// <summary>
		/// True only when the selection is non-empty and every selected object is a form feature
		/// with a tool id or alternative text. For example, a template form plus one edge gives
		/// false, because the edge resets the flag and stops the loop.
		/// </summary>
		private bool EnableRemoveTemplateCommand()
		{
			var selectedObjects = mSelectionManager.GetSelectedObjects();
			var isTemplate = false;
			if (selectedObjects.Any())
			{
				foreach (var selectedObject in selectedObjects)
				{
					var tcCADFormFeature = selectedObject as TcCADFormFeature;
					if (tcCADFormFeature != null)
					{
						if (!string.IsNullOrEmpty(tcCADFormFeature.FormToolId) ||
							!string.IsNullOrEmpty(tcCADFormFeature.FormAlternativeText))
						{
							isTemplate = true;
							continue;
						}
					}
					isTemplate = false;
					break;
				}
			}
			return isTemplate;
		}

		private bool IsToExecute()
		{
			// The 2D export needs a reference point and a captured section plane. Without them,
			// the command still runs if a form feature is selected.
			if (mDataContext.ReferencePoint.HasValue && mSectionPlane != default(Plane))
			{
				return true;
			}

			var selectedObjects = mSelectionManager.GetSelectedObjects();
			var isFormSelected = selectedObjects.Any(s => s is TcCADFormFeature);
			return isFormSelected;
		}

		private void SelectReferencePointCmdExecuted(object sender, EventArgs eventArgs)
		{
			// Old entries are dropped and rebuilt from the current selection, so the point is
			// placed against exactly what is selected now.
			mDataContext.ExportGeometryData.Clear();
			UpdateSelection();
			// Default mode lets the cursor pick points in space, while Solid mode is used for
			// selecting entities.
			Window.ActiveContext.Window.InteractionMode = InteractionMode.Default;
			mSelectReferencePointCmd.IsChecked = true;
			mSelectEntitiesCmd.IsChecked = false;
		}

		private void SelectEntitiesExecuted(object sender, EventArgs eventArgs)
		{
			Window.ActiveContext.Window.InteractionMode = InteractionMode.Solid;
			mSelectReferencePointCmd.IsChecked = false;
			mSelectEntitiesCmd.IsChecked = true;
		}

		private void CompleteCmdExecuted(object sender, EventArgs eventArgs)
		{
			// The last punch-file folder from the settings is used, or the drawings folder when
			// none is stored.
			var initialDirectory = new TcFileDialogInitialDirectory(TcFileDialogInitialDirectory.TeFileType.Punch,
				TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>()).InitialDirectory;
			if (string.IsNullOrWhiteSpace(initialDirectory))
			{
				initialDirectory = TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>().GetDrawingsPath();
			}
			var fileName = string.Empty;

			if (IsToExecute())
			{
				// The export data is rebuilt right before writing, so the file reflects the
				// selection at completion time.
				UpdateSelection();
				// The 2D file is written only when there is a curve or note and a reference point.
				// Forms are handled separately further down.
				if ((mDataContext.Notes.Any() || mDataContext.Curves.Any()) && mDataContext.ReferencePoint.HasValue)
				{
					// Curves and note outlines must lie on mSectionPlane. If either check fails,
					// only a warning is reported and no file is written.
					if (AreCurvesCoplaner() && AreNotesCoplaner())
					{
						var dialogResult = DialogResult.OK;
						using (var dlg = new SaveFileDialog())
						{
							dlg.InitialDirectory = initialDirectory;
							// The three filters are VLG, WZG and GEO. The chosen extension, not
							// the filter index, later decides whether colors are attached.
							dlg.Filter = (GetFileType(BoostDesignCommands.TcSelectVlgFileCmd_FileFilterName, "*.vlg;") + "|" +
										 GetFileType(SupportedFileTypes.FileType_SheetMetal2D, "*.wzg") + "|" +
														 GetFileType(SupportedFileTypes.FileType_SheetMetal2D, "*.geo"));
							if (dlg.ShowDialog() == DialogResult.OK)
							{
								fileName = dlg.FileName;
							}
							else
							{
								dialogResult = DialogResult.Cancel;
							}
						}

						if (dialogResult==DialogResult.OK)
						{
							var foldedPart = GetFoldedPart();
							var referencePoint = mDataContext.ReferencePoint.Value;
							var geometryExportData = new List<Ts2DGeometryExportData>();
							var attachedColor = Color.Cyan;
							// The extension comparison ignores case, so ".WZG" also counts as a
							// WZG file.
							var isWzgFile = string.Equals(Path.GetExtension(fileName), ".wzg", StringComparison.CurrentCultureIgnoreCase);
							foreach (var geometryData in mDataContext.ExportGeometryData.SelectMany(value => value.Value))
							{
								if (isWzgFile && IsToAttachColor(geometryData))
								{
									// In WZG files, curves with no processing-type attribute and
									// no color or black are written in cyan. For example, a black
									// curve without "CurveProcessingType" becomes cyan, while a
									// red curve keeps its red.
									geometryData.SetCurveColor(attachedColor);
								}
								geometryExportData.Add(geometryData);
							}
							TcExport.Write2DGeometry(foldedPart, geometryExportData, mDataContext.Notes.ToList(), mSectionPlane, referencePoint, fileName);
							// The point is cleared after a successful write, so the next 2D export
							// needs a new reference point.
							mDataContext.ReferencePoint = null;
							TcMessageUtility.ReportStatus(string.Format(CadViewResources.TwoDTemplateSaveMsg, Path.GetFileNameWithoutExtension(fileName)), TeMessageType.Info);
						}


					}
					else
					{
						TcMessageUtility.ReportStatus(CadViewResources.NonCoplanerCurvesSelected, TeMessageType.Warning);
					}
				}

				// Form templates are saved whenever the rebuilt selection contains forms, even if
				// the 2D part was skipped, cancelled or failed the coplanarity check.
				if (mDataContext.SheetMetalForms.Any())
				{
					var formsPath = TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>().GetPunch3DFormsPath();
					mDataContext.SaveFormTemplates(formsPath, GetFoldedPart());
				}
			}
		}

		private void RemoveTemplateCommandExecuted(object sender, EventArgs eventArgs)
		{
			// The forms list is refreshed from the current selection before any template is
			// removed.
			UpdateSelection();
			if (mDataContext.SheetMetalForms.Any())
			{
				mDataContext.RemoveFormTemplates();
			}
		}

		private bool IsToAttachColor(Ts2DGeometryExportData geometryData)
		{
			// Only unprocessed curves qualify: both processing-type keys must be absent, and the
			// color must be unset or black. Colors are compared by ARGB value, so a black given as
			// a different Color instance still matches.
			return !geometryData.TextAttributes.Keys.Contains("CurveProcessingType") &&
				   !geometryData.TextAttributes.Keys.Contains("EdgeProcessingType") &&
				   (geometryData.CurveColor == null || geometryData.CurveColor.Value.ToArgb() == Color.Black.ToArgb());
		}

		private void RenderRefPoint(Point point, bool isSketcherFaceModified = false)
		{
			var graphics = new List<Graphic> {
				Graphic.Create(ReferencePointStyle,
					   PointPrimitive.Create(point, 4f))
			};

			// Assigning Rendering replaces any earlier preview, so only one reference point is
			// shown at a time.
			Rendering = Graphic.Create(ReferencePointStyle, null, graphics);

			var interactionCntextModeInfo = GetInteractionContextMode(point, false, false,
				new List<TcCurveElement>());
			// Plane mode gets 2D plane readouts. Face mode also stores the face for later readout
			// edits. Any other mode shows no readouts.
			if (interactionCntextModeInfo.ToolInteractionContextMode == TeToolInteractionContextMode.Plane)
			{
				SetReadouts2DPlane(point, interactionCntextModeInfo.SketcherPlane);
			}
			else if (interactionCntextModeInfo.ToolInteractionContextMode ==
					 TeToolInteractionContextMode.Face)
			{
				mSketcherFace = interactionCntextModeInfo.SketcherFace;
				SetReadouts(point, mSketcherFace, isSketcherFaceModified);
			}
		}

		private void CreateReferencePoint(Line cursorRay)
		{
			// Without a valid live section plane, nothing is placed and only the stored state is
			// redrawn.
			if (SectionPlane != null && SectionPlane != default(Plane))
			{
				// The plane is copied and oriented first, because SetReferencePoint intersects the
				// cursor ray with mSectionPlane.
				mSectionPlane = SectionPlane;
				SetSectionPlane();
				SetReferencePoint(cursorRay);

				Window.ActiveWindow.InteractionMode = InteractionMode.Solid;
				// Switching modes can leave selected geometry deleted or replaced. Entries are
				// re-resolved before they are reselected below.
				RecoverDeletedEntities();

				var objectsInSelection = mDataContext.ExportGeometryData.Keys.ToList();
				if (mDataContext.Notes.Any())
				{
					objectsInSelection.AddRange(mDataContext.Notes);
				}
				// The export objects and notes are selected again, so the selection survives the
				// mode switch and the next completion finds it.
				Window.ActiveWindow.ActiveContext.Selection = objectsInSelection;
				mSelectReferencePointCmd.IsEnabled = true;
				mSelectReferencePointCmd.IsChecked = false;
				mSelectEntitiesCmd.IsChecked = true;
				DeleteReadouts();
			}
			Render();
		}

		private void SetReferencePoint(Line cursorRay)
		{
			var snappablePoint = GetSnappablePoints();
			Point pickedPoint;
			mSectionPlane.TryIntersectLine(cursorRay, out pickedPoint);

			if (snappablePoint.Any())
			{
				// With snap candidates available, the point may be pulled to the nearest one.
				// Otherwise the raw intersection is kept.
				SetReferecePoint(snappablePoint, pickedPoint);
			}
			else
			{
				mDataContext.ReferencePoint = pickedPoint;
			}
		}

		private void SetReferecePoint(List<Point> points, Point pickedPoint)
		{
			// Sorting by descending distance and taking the last element gives the nearest
			// candidate. The snap is used when CompareLengths reports -1 for its distance against
			// 0.005. For example, with a snap 0.003 away the snapped point is kept; with one 0.01
			// away the picked point is kept.
			var snappedPoint = points.OrderByDescending(pt => (pt - pickedPoint).Magnitude).LastOrDefault();
			mDataContext.ReferencePoint = TcAccuracy.CompareLengths((pickedPoint - snappedPoint).Magnitude, 0.005) == -1
				? snappedPoint : pickedPoint;
		}

		private void RecoverDeletedEntities()
		{
			// The dictionary is rebuilt only when some key's master is deleted. Each entry is
			// resolved again in the folded part's document from the monikers stored in
			// UpdateSelection, and entries that cannot be resolved are dropped.
			if (mDataContext.ExportGeometryData.Keys.Any(key => key.Master.IsDeleted))
			{
				var exportGeometryData = new Dictionary<IDocObject, List<Ts2DGeometryExportData>>();
				var foldedPart = ((DocObject)GetFoldedPart());
				var doc = foldedPart.Document;
				foreach (var geometryData in mDataContext.ExportGeometryData)
				{
					if (geometryData.Key is IDesignEdge)
					{
						// Edge and curve entries hold one export item, so the moniker of the first
						// item identifies the object.
						var edge = geometryData.Value.FirstOrDefault().EdgeObjMoniker.Resolve(doc);
						if (edge != null)
						{
							exportGeometryData.Add(edge, geometryData.Value);
						}
					}
					else if (geometryData.Key is IDesignCurve)
					{
						var edge = geometryData.Value.FirstOrDefault().CurveObjMoniker.Resolve(doc);
						if (edge != null)
						{
							exportGeometryData.Add(edge, geometryData.Value);
						}
					}
					else if (geometryData.Key is IDesignFace && geometryData.Key.IsDeleted)
					{
						//! first match the face by the number of edges, else by the section plane
						var monikers = geometryData.Value.Select(cv => cv.EdgeObjMoniker).ToList();
						// A deleted face is found through any of its edges that still resolves,
						// then matched among that edge's faces. For example, a four-edge face
						// stored four items, so a single four-edge neighbour is taken directly.
						// Otherwise the face lying on the section plane is used.
						var edgeMonikers = monikers.FirstOrDefault(moniker => moniker.Resolve(doc) != null);
						if (edgeMonikers != null)
						{
							var faces = edgeMonikers.Resolve(doc).Faces;
							var matchedFaces = faces.Where(fc => fc.Edges.Count == monikers.Count).ToList();
							if (matchedFaces.Count == 1)
							{
								exportGeometryData.Add(matchedFaces.First(), geometryData.Value);
							}
							else
							{
								var face = faces.FirstOrDefault(fc => fc.Shape.GetGeometry<Plane>() != default &&
							fc.Shape.Geometry.IsCoincident(mSectionPlane));
								if (face != null)
								{
									exportGeometryData.Add(face, geometryData.Value);
								}
							}
						}
					}
					else
					{
						// Faces that are not deleted and all other keys are kept unchanged.
						exportGeometryData.Add(geometryData.Key, geometryData.Value);
					}
				}
				mDataContext.ExportGeometryData = exportGeometryData;
			}
		}

		/// <summary>
		/// Orients mSectionPlane by keeping its origin and replacing its normal. The normal is
		/// taken from the first source that fits: an undeleted selected face on the plane, then an
		/// undeleted edge's face on the plane, then a curve's datum plane or a global plane, then a
		/// note.
		/// </summary>
		private void SetSectionPlane()
		{
			var sectionPlaneSet = false;
			var exportGeomSelObject =
				mDataContext.ExportGeometryData.Keys.FirstOrDefault(key => key.Master is DesignFace && !key.IsDeleted);
			if (exportGeomSelObject != null)
			{
				var supportFace = exportGeomSelObject.Master as DesignFace;
				var plane = supportFace.Shape.GetGeometry<Plane>();
				if (plane != default && plane.IsCoincident(mSectionPlane))
				{
					// The midpoint of the first edge's endpoints is a point near the face. For
					// example, start (0,0,0) and end (2,0,0) give vector (-2,0,0) and midpoint
					// (1,0,0). The face normal there is taken and flipped for a reversed face, so
					// it points along the face's outward side.
					var edgeShape = supportFace.Edges.FirstOrDefault().Shape;
					var edgeEndPoint = edgeShape.EndPoint;
					var edgeVector = edgeShape.StartPoint - edgeEndPoint;
					var midPoint = edgeEndPoint + (edgeVector / 2.0);
					var faceNormal = supportFace.Shape.ProjectPoint(midPoint).Normal;
					if (supportFace.Shape.IsReversed)
					{
						faceNormal = -faceNormal;
					}
					sectionPlaneSet = true;
					if (mSectionPlane.Frame.DirZ != faceNormal)
					{
						mSectionPlane = Plane.Create(Frame.Create(mSectionPlane.Frame.Origin, faceNormal));
					}
				}
			}
			if (!sectionPlaneSet)
			{
				var edgeSelectedObject =
					mDataContext.ExportGeometryData.Keys.FirstOrDefault(key => key.Master is DesignEdge && !key.IsDeleted);
				if (edgeSelectedObject != null)
				{
					var supportEdge = edgeSelectedObject.Master as DesignEdge;
					foreach (var face in supportEdge.Faces)
					{
						// The first adjacent face that lies on the section plane gives the normal,
						// using the midpoint of the selected edge's endpoints.
						var plane = face.Shape.GetGeometry<Plane>();
						if (plane != default && plane.IsCoincident(mSectionPlane))
						{
							var edgeShape = supportEdge.Shape;
							var edgeEndPoint = edgeShape.EndPoint;
							var edgeVector = edgeShape.StartPoint - edgeEndPoint;
							var midPoint = edgeEndPoint + (edgeVector / 2.0);
							var faceNormal = face.Shape.ProjectPoint(midPoint).Normal;
							if (face.Shape.IsReversed)
							{
								faceNormal = -faceNormal;
							}
							sectionPlaneSet = true;
							if (mSectionPlane.Frame.DirZ != faceNormal)
							{
								mSectionPlane = Plane.Create(Frame.Create(mSectionPlane.Frame.Origin, faceNormal));
							}
							break;
						}
					}
				}
			}
			if (!sectionPlaneSet)
			{
				var curveObject = mDataContext.ExportGeometryData.Keys.FirstOrDefault(key => key.Master is DesignCurve);
				if (curveObject != null && curveObject.Master.Parent is DatumPlane)
				{
					// The plane is only flipped, never rebuilt, because a coincident datum plane
					// can differ from the section plane only in normal direction.
					var plane = (curveObject.Master.Parent as DatumPlane).Shape.GetGeometry<Plane>();
					if (plane.IsCoincident(mSectionPlane))
					{
						sectionPlaneSet = true;
						if (plane.Frame.DirZ != mSectionPlane.Frame.DirZ)
						{
							mSectionPlane = Plane.Create(Frame.Create(mSectionPlane.Frame.Origin, -mSectionPlane.Frame.DirZ));
						}
					}
				}
				else if (curveObject != null)
				{
					// Curves without a datum plane parent are oriented to whichever global XY, YZ
					// or ZX plane the section plane lies on, if any.
					if (mSectionPlane.IsCoincident(Plane.PlaneXY))
					{
						sectionPlaneSet = true;
						if (Plane.PlaneXY.Frame.DirZ != mSectionPlane.Frame.DirZ)
						{
							mSectionPlane = Plane.Create(Frame.Create(mSectionPlane.Frame.Origin, -mSectionPlane.Frame.DirZ));
						}
					}
					else if (mSectionPlane.IsCoincident(Plane.PlaneYZ))
					{
						sectionPlaneSet = true;
						if (Plane.PlaneYZ.Frame.DirZ != mSectionPlane.Frame.DirZ)
						{
							mSectionPlane = Plane.Create(Frame.Create(mSectionPlane.Frame.Origin, -mSectionPlane.Frame.DirZ));
						}
					}
					else if (mSectionPlane.IsCoincident(Plane.PlaneZX))
					{
						sectionPlaneSet = true;
						if (Plane.PlaneZX.Frame.DirZ != mSectionPlane.Frame.DirZ)
						{
							mSectionPlane = Plane.Create(Frame.Create(mSectionPlane.Frame.Origin, -mSectionPlane.Frame.DirZ));
						}
					}
				}
			}
			if (!sectionPlaneSet && mDataContext.Notes.Any())
			{
				//Note lying on face
				if (mDataContext.Notes.Any(note => note.Master.AnnotationSpace == AnnotationSpace.Modeling))
				{
					// The plane of the first modeling-space note is used, and the section plane is
					// flipped when the note faces the other way.
					var noteObj = mDataContext.Notes.FirstOrDefault(nt => nt.Master.AnnotationSpace == AnnotationSpace.Modeling);
					if (noteObj != null)
					{
						var modelingNote = noteObj.Master;
						if (modelingNote.Plane.IsCoincident(mSectionPlane))
						{
							if (modelingNote.Plane.Frame.DirZ != mSectionPlane.Frame.DirZ)
							{
								mSectionPlane = Plane.Create(Frame.Create(mSectionPlane.Frame.Origin, -mSectionPlane.Frame.DirZ));
							}
						}
					}
				}
				// Note lying on lightweight note
				else if (mDataContext.Notes.Any(note => note.Master.AnnotationSpace == AnnotationSpace.Sheetmetal))
				{
					var foldedPart = GetFoldedPart();
					if (foldedPart.SheetMetal != null)
					{
						var lightWeightNotes = foldedPart.SheetMetal.LightweightNotes;
						var noteObj = mDataContext.Notes.FirstOrDefault(nt => nt.Master.AnnotationSpace == AnnotationSpace.Sheetmetal);
						if (noteObj != null)
						{
							var lightWeightNote = noteObj.Master;
							// The lightweight note that owns the selected note gives the anchor
							// face. The face normal at the note location, corrected for reversal,
							// becomes the plane normal.
							var lightWeighNote = lightWeightNotes.FirstOrDefault(lwn =>
							lwn.Master.GetChildren<Note>().Contains(lightWeightNote));
							if (lightWeighNote != default(ILightweightNote))
							{
								var anchorFace = lightWeighNote.AnchorFace.Master;
								var normal = anchorFace.Shape.ProjectPoint(lightWeighNote.Location).Normal;
								if (anchorFace.Shape.IsReversed)
								{
									normal = -normal;
								}
								if (mSectionPlane.Frame.DirZ != normal)
								{
									mSectionPlane = Plane.Create(Frame.Create(mSectionPlane.Frame.Origin, normal));
								}
							}
							else
							{
								// When no owning lightweight note is found, the note's own plane
								// decides only whether the normal is flipped.
								var plane = noteObj.Master.Plane;
								if (plane != default)
								{
									if (mSectionPlane.Frame.DirZ != plane.Frame.DirZ)
									{
										mSectionPlane = Plane.Create(Frame.Create(mSectionPlane.Frame.Origin, -mSectionPlane.Frame.DirZ));
									}
								}
							}
						}
					}
				}
			}
		}

		private bool AreCurvesCoplaner()
		{
			// An empty curve list counts as coplanar, so notes alone can still be exported.
			if (!mDataContext.Curves.Any())
			{
				return true;
			}

			return Tc2DCoPlanarityChecker.IsCoPlanar(mDataContext.Curves, mSectionPlane);
		}

		private bool AreNotesCoplaner()
		{
			var isCoPlaner = true;
			if (mDataContext.Notes.Any())
			{
				var allDocObjects = new List<ITrimmedCurve>();
				foreach (var note in mDataContext.Notes)
				{
					allDocObjects.AddRange(note.TextOutline);
				}

				// Each text outline curve is projected onto mSectionPlane. The notes count as
				// coplanar only when every projection coincides with its original curve. With no
				// notes the result stays true.
				isCoPlaner = !allDocObjects.Select(trimmedCurve => new { trimmedCurve, projectedCurve = trimmedCurve.ProjectToPlane(mSectionPlane) })
					.Where(a => !a.projectedCurve.IsCoincident(a.trimmedCurve)).Select(a => a.trimmedCurve)
					.Any();
			}
			return isCoPlaner;
		}

		private void UpdateSelection()
		{
			//! Document object instances for same export data might not be same.
			var objectsInSelection = Window.ActiveWindow.ActiveContext.Selection.ToList();
			var exportData = new Dictionary<IDocObject, List<Ts2DGeometryExportData>>();
			// A new dictionary and a cleared forms list ensure that objects deselected since the
			// last call are not exported.
			mDataContext.ExportGeometryData = new Dictionary<IDocObject, List<Ts2DGeometryExportData>>();
			mDataContext.SheetMetalForms.Clear();
			var notes = new List<INote>();
			var sheetMetalForms = new List<SheetMetalForm>();
			foreach (var item in objectsInSelection)
			{
				var faceObj = item as IDesignFace;
				if (faceObj != null)
				{
					var export2DData = new List<Ts2DGeometryExportData>();
					// Each face edge gets one item. The edge's own attributes win, and from the
					// adjacent faces only missing keys are added. For example, an edge with A=1
					// and a face with A=2, B=3 give A=1, B=3.
					foreach (var edgeObj in faceObj.Edges)
					{
						var allTextAttributes = new Dictionary<string, string>();
						var allNumberAttributes = new Dictionary<string, double>();

						allTextAttributes.AddRange(edgeObj.Master.TextAttributes);

						allNumberAttributes.AddRange(edgeObj.Master.NumberAttributes);

						foreach (var tempLifeFace in edgeObj.Faces)
						{
							foreach (var tempFace in tempLifeFace.Master.TextAttributes.Where(textAttr =>
									 !allTextAttributes.ContainsKey(textAttr.Key)))
							{
								allTextAttributes.Add(tempFace.Key, tempFace.Value);
							}

							foreach (var tempFace in tempLifeFace.Master.NumberAttributes.Where(numAttr =>
									 !allNumberAttributes.ContainsKey(numAttr.Key)))
							{
								allNumberAttributes.Add(tempFace.Key, tempFace.Value);
							}
						}

						if (!exportData.ContainsKey(edgeObj))
						{
							var edgeGeom = edgeObj.Master.Shape;
							// The curve is rebuilt from its geometry, bounds and reversal flag.
							// The stored moniker lets RecoverDeletedEntities resolve the edge
							// again.
							var edgeSegmentedCurve = CurveSegment.Create(edgeGeom.Geometry, edgeGeom.Bounds, edgeGeom.IsReversed);
							export2DData.Add(new Ts2DGeometryExportData(edgeSegmentedCurve, allTextAttributes, allNumberAttributes, null, edgeObj.Moniker));
						}
					}

					exportData.Add(faceObj, export2DData);
				}

				var edgeObjs = item as IDesignEdge;
				if (edgeObjs != null)
				{
					var edgeGeom = edgeObjs.Master.Shape;
					var edgeSegmentedCurve = CurveSegment.Create(edgeGeom.Geometry, edgeGeom.Bounds, edgeGeom.IsReversed);
					var edgeData = new List<Ts2DGeometryExportData> {
						new Ts2DGeometryExportData(edgeSegmentedCurve,
							edgeObjs.Master.TextAttributes, edgeObjs.Master.NumberAttributes, null, edgeObjs.Moniker)
					};
					exportData.Add(edgeObjs, edgeData);
				}

				var curveObj = item as IDesignCurve;
				if (curveObj != null)
				{
					var curveGeom = curveObj.Master.Shape;
					// Only curves carry their display color. Edge items store null, so
					// IsToAttachColor treats them as uncolored.
					var curveColor = curveObj.Master.GetColor(null);
					var curveSegmentedCurve = CurveSegment.Create(curveGeom.Geometry, curveGeom.Bounds, curveGeom.IsReversed);
					var curveData = new List<Ts2DGeometryExportData> {
						new Ts2DGeometryExportData(curveSegmentedCurve,
							curveObj.Master.TextAttributes, curveObj.Master.NumberAttributes, curveColor, curveObj.Moniker)
					};
					exportData.Add(curveObj, curveData);
				}

				var noteObj = item as INote;
				if (noteObj != null)
				{
					notes.Add(noteObj);
				}

				var punchFeature = item as ISheetMetalForm;
				if (punchFeature != null)
				{
					sheetMetalForms.Add(punchFeature.Master);
				}

				foreach (var export in exportData)
				{
					// Keys already in the view model are skipped, so the same object is never
					// added twice.
					if (!mDataContext.ExportGeometryData.ContainsKey(export.Key))
					{
						mDataContext.ExportGeometryData.Add(export.Key, export.Value);
					}
				}
				// Form features come from the selection manager rather than the window selection.
				// SheetMetalForms is cleared at the start of each call, so only the current
				// selection is kept.
				var punches = mSelectionManager.GetSelectedObjects().OfType<TcCADFormFeature>().Select(f => f.SheetMetalForm).ToList();

				if (punches.Any())
				{
					foreach (var punch in punches)
					{
						if (!mDataContext.SheetMetalForms.Contains(punch))
						{
							mDataContext.SheetMetalForms.Add(punch);
						}
					}
				}
				// The notes list built in this call replaces the earlier notes, so deselected
				// notes drop out.
				mDataContext.Notes = notes;
			}
		}

		private void Render()
		{
			Rendering = null;
            // Only the first form's profile origin and boundary are drawn, plus the reference
            // point when there are curves or notes to export.
            var graphics = new List<Graphic>();
			var displayObjs = new List<IDocObject>();
			if (mDataContext.Curves.Any())
			{
				displayObjs.AddRange(mDataContext.ExportGeometryData.Keys);
			}

			if (mDataContext.Notes.Any())
			{
				displayObjs.AddRange(mDataContext.Notes);
			}
			if (mDataContext.SheetMetalForms.Any())
			{
				var punchForm = mDataContext.SheetMetalForms.FirstOrDefault();

				if (punchForm != null)
				{
					// If building the form graphics throws ArgumentNullException, the form outline
					// is skipped and the remaining graphics are still drawn.
					try
					{
						graphics.Add(Graphic.Create(ReferencePointStyle,
								PointPrimitive.Create(punchForm.SheetMetalForm.Profile.Plane.Frame.Origin, 4f)));

						var trimmedCurves = punchForm.SheetMetalForm.Profile.Boundary;
						graphics.Add(Graphic.Create(FormStyle, trimmedCurves.Select(CurvePrimitive.Create).Cast<Primitive>().ToList()));
					}
					catch (ArgumentNullException)
					{
					}
				}
			}

			if (mDataContext.ReferencePoint.HasValue)
			{
				if (mDataContext.Curves.Any() || mDataContext.Notes.Any())
				{
					graphics.Add(Graphic.Create(ReferencePointStyle,
						PointPrimitive.Create(mDataContext.ReferencePoint.Value, 4f)));
				}
			}
			// All pieces are wrapped in one parent graphic that replaces any earlier rendering.
			Rendering = Graphic.Create(ReferencePointStyle, null, graphics);
		}

        #endregion
    }
}
