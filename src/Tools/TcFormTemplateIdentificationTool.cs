using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Modeler;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using SpaceClaim.Collections;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Windows.Forms;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Tool to support identifying the form feature from catalog.
    /// </summary>
    public class TcFormTemplateIdentificationTool : Tool
    {
        private readonly Command mIdentifyFormToolCompleteCmd;
        private readonly Command mCommand;
		private readonly List<Indicator> mIndicators;
		private readonly List<SheetMetalForm> mHighlightedForms;

		/// <summary>
		///  Constructor of identify form tool.
		/// </summary>
		public TcFormTemplateIdentificationTool(Command command)
			: base(InteractionMode.Solid)
        {
            mCommand = command;
			mIdentifyFormToolCompleteCmd = Command.GetCommand("IdentifyFormToolCompleteCmd");
            mIndicators = new List<Indicator>();
            mHighlightedForms = new FastIndexList<SheetMetalForm>();
        }

        /// <summary>
        /// Gets the data context for the ribbon.
        /// </summary>
        public TcFormTemplateIdentificationViewModel DataContext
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
            guideLayout.AddButtonGroup(ButtonGroup.Buttons, mIdentifyFormToolCompleteCmd);
            SetToolGuideLayout(guideLayout);

            SelectionTypes = new[]
            {
                typeof (ISheetMetalForm),
            };

            // Enabled when forms are selected, or when nothing is selected but the main part still
            // has unidentified forms to identify all at once.
            mIdentifyFormToolCompleteCmd.IsEnabled = IsToEnable();

            base.OnInitialize();
        }

        /// <summary>
        /// Is executed, when the tool is enabled/disabled.
        /// </summary>
        protected override void OnEnable(bool enable)
        {
            if (enable)
            {
                // Unsubscribing first keeps the handler attached once across repeated enables.
                mIdentifyFormToolCompleteCmd.Executed -= CompleteCmdExecuted;
                mIdentifyFormToolCompleteCmd.Executed += CompleteCmdExecuted;

                this.Window.SelectionChanged += OnWindowSelectionChanged;

                DataContext = new TcFormTemplateIdentificationViewModel();
                // Descriptor data is loaded before the rendering and status are built, so the view
                // model is ready when the first selection arrives.
                DataContext.InitializeDescriptorData();
                // Building the graphic also refills the highlighted form list, so the status text
                // count on the next line depends on this order.
                this.Rendering = GetUnIdentifiedFormsGraphic();
				this.StatusText = String.Format(CadViewResources.FormTemplateIdentificationInitializeMessage, mHighlightedForms.Count);
            }
            else
            {
                // Null-conditional because the tool can be disabled before it was ever enabled and
                // the view model created.
                DataContext?.ClearFormSelection();

                this.Window.SelectionChanged -= OnWindowSelectionChanged;
                mIdentifyFormToolCompleteCmd.Executed -= CompleteCmdExecuted;
                mCommand.IsChecked = false;
                // Indicators are removed on disable so no markers stay in the window after the
                // tool ends.
                RemoveIndicators();
            }

            base.OnEnable(enable);
        }

        /// <summary>
        /// Is executed when the selection of the window has been changed.
        /// </summary>
        private void OnWindowSelectionChanged(object sender, EventArgs e)
        {
			List<ISheetMetalForm> selectedForms = Window.ActiveContext.Selection.OfType<ISheetMetalForm>().ToList();
			if (selectedForms.Any())
            {
				// Only unidentified forms go to the view model; already identified selected forms
				// are dropped. Selecting only identified forms passes an empty sequence rather
				// than skipping the update.
				IEnumerable<SheetMetalForm> selectedUnIdentifiedForms = selectedForms.Where(f => !(IsFormIdentified(f.Master))).Select(f => f.Master);

				DataContext.UpdateFormTemplate(selectedUnIdentifiedForms);
            }
        }

        /// <summary>
        /// Is executed, when the mouse is clicked.
        /// </summary>
        protected override bool OnClickEvent(Point cursorPos, Line cursorRay)
        {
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
            // Uses the preselection, the object under the cursor, to show its ID on hover without
            // needing a click.
            IDocObject curObject = SpaceClaim.Api.V16.Window.ActiveWindow.ActiveContext.Preselection;
            if (curObject is ISheetMetalForm)
            {
                string displayText = string.Empty;
                DocObject masterFormFeatureObject = curObject.Master;
				masterFormFeatureObject.TryGetTextAttribute("FORM_TOOL_ID", out string identificationId);
				masterFormFeatureObject.TryGetTextAttribute("AlternativeText", out string alternativeText);

				// The tool ID wins over the alternative text; with neither, an empty string is
				// passed and only the highlight is shown.
				if (!string.IsNullOrEmpty(identificationId))
                {
                    displayText = identificationId;
                }
                else if (!string.IsNullOrEmpty(alternativeText))
                {
                    displayText = alternativeText;
                }

                ShowDisplayTextOnCursor(cursorRay, displayText);
            }
            else
            {
                // Moving off a form rebuilds the plain highlight so an earlier hover label does
                // not stay on screen.
                this.Rendering = GetUnIdentifiedFormsGraphic();
            }

            return base.OnMouseMove(cursorPos, cursorRay, button);
        }


        /// <summary>
        /// Returns a value indicating whether the commnad should be enabled or not.
        /// </summary>
        private bool IsToEnable()
        {
            var toEnable = false;
            if (Window.ActiveContext.Selection.OfType<ISheetMetalForm>().Any())
            {
                toEnable = true;
            }
            else
            {
                // Only the first component of the main part is checked for unidentified forms.
                var mainPartComponent = Window.Document.MainPart.Components.FirstOrDefault();
                if (mainPartComponent != null && mainPartComponent.Template != null)
                {
                    var sheetMetalAspect = mainPartComponent.Template.SheetMetal;
                    if (sheetMetalAspect != null)
                    {
                        toEnable = GetUnidentifiedForms(sheetMetalAspect.Forms).Any();
                    }
                }
            }

            return toEnable;
        }

        /// <summary>
        /// Is executed when the command is completed.
        /// </summary>
        private void CompleteCmdExecuted(object sender, EventArgs eventArgs)
        {
            // Selected forms take priority; the highlighted unidentified forms are used only when
            // nothing is selected.
            if (DataContext.SelectedObjects.Any())
            {
                // When the current selection has valid forms in it.
                DataContext.IdentifyForms(DataContext.SelectedObjects);
            }
            else if (this.mHighlightedForms.Any())
            {
                // When nothing is selected, all highlighted unidentified forms are identified.
                DataContext.IdentifyForms(this.mHighlightedForms);
            }

            // Rebuilding after identification drops the newly identified forms from the highlight
            // and updates the count shown.
            this.Rendering = GetUnIdentifiedFormsGraphic();
            this.StatusText = String.Format(CadViewResources.FormTemplateIdentificationInitializeMessage, this.mHighlightedForms.Count);
        }

        /// <summary>
        /// Returns the graphic for unidentified form faces.
        /// </summary>
        private Graphic GetUnIdentifiedFormsGraphic()
        {
            Graphic graphic = null;
            List<IDesignFace> formFacesToHighlight = GetFormFacesToHighlight().ToList();
            if (formFacesToHighlight.Any())
            {
                var faces = formFacesToHighlight.Select(designFace => designFace.Master.Shape).ToList();
                // All faces are tessellated through the parent of the first face, so the highlight
                // assumes every face belongs to that same body.
                var faceTesselation = formFacesToHighlight.First().Parent.Master.GetTessellation(faces);
                var primitives = new List<Primitive>();
                foreach (var tesslation in faceTesselation)
                {
                    primitives.Add(MeshPrimitive.CreateFacets(tesslation.Value.Vertices.Select(pnt => pnt.PositionNormal).ToList(), tesslation.Value.Facets));
                }

                // Returns null when nothing is unidentified, which clears the rendering.
                graphic = Graphic.Create(new GraphicStyle() { FillColor = Color.FromArgb(255, 82, 82), LineColor = Color.Black, EnableCulling = true, EnableDepthBuffer = true, IsSelectable = true }, primitives);
            }

            return graphic;
        }

        /// <summary>
        /// Removes the indicators.
        /// </summary>
        private void RemoveIndicators()
        {
            if (mIndicators != null && mIndicators.Any())
            {
                // Already deleted indicators are dropped before deleting the rest, so Delete is
                // never called twice on one indicator.
                mIndicators.RemoveAll(indicator => indicator.IsDeleted);
                mIndicators.ForEach(indicator => indicator.Delete());
            }
        }

        /// <summary>
        /// Returns the CAD part of the current data session.
        /// </summary>
        private TcCADPart GetCADPart()
        {
            var dataSessionMgr = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
            TiDataSession dataSession = dataSessionMgr.CurrentDataSession;
			// No null checks here; a missing session or data scope throws instead of returning
			// null.
			return dataSession.DataScope.GetPDMObject<TcCADPart>();
		}

        /// <summary>
        /// Returns the unidentified forms.
        /// </summary>
        private IEnumerable<SheetMetalForm> GetUnidentifiedForms(IEnumerable<SheetMetalForm> formFeatures)
        {
            return formFeatures.Where(form => !(IsFormIdentified(form)));
        }

        /// <summary>
        /// Returns the form faces to highlight in the 3d model.
        /// </summary>
        private IEnumerable<IDesignFace> GetFormFacesToHighlight()
        {
            // Cleared before every rebuild so the list holds only forms unidentified right now;
            // callers rely on this for the count and for identify-all.
            mHighlightedForms.Clear();

            List<IDesignFace> formFaces = new List<IDesignFace>();

            // Retrieve the form features from the 3d model.
            var cadPart = this.GetCADPart();
			if (cadPart != null && cadPart.Component != null && !cadPart.Component.IsDeleted)
			{
				var sheetMetalAspect = cadPart.Component.SpaceClaimComponent.Component.Content.SheetMetal;
				if (sheetMetalAspect != null)
				{
					foreach (var form in sheetMetalAspect.Forms)
					{
						// Forms are compared and stored by their master, so occurrences of the
						// same form count once.
						SheetMetalForm scForm = form.Master;
						if (!(IsFormIdentified(scForm)))
						{
							formFaces.AddRange(scForm.Faces);

							// Collect the unidentified forms.
							if (!mHighlightedForms.Contains(scForm))
							{
								mHighlightedForms.Add(scForm);
							}
						}
					}
				}
			}

			return formFaces;
		}

		/// <summary>
		/// Checks whether the given form is identified or not.
		/// </summary>
		private bool IsFormIdentified(SheetMetalForm scForm)
        {
            // Deleted forms count as identified, so they are never highlighted or offered for
            // identification.
            bool isFormIdentified = true;

            if (!scForm.IsDeleted)
            {
                scForm.TryGetTextAttribute("FORM_TOOL_ID", out string formIdentificationId);
                scForm.TryGetTextAttribute("AlternativeText", out string alternativeText);

                // Form IdentificationId can be null if it is unidentified or if no label created for the form.
                if (string.IsNullOrEmpty(formIdentificationId))
                {
                    // Ensure alternative text is null because it exist on only labelled forms.
                    // Alternative text for unidentified form is: None. 
                    // The client code for alternativeText is "None"
                    if (string.IsNullOrEmpty(alternativeText) || (alternativeText == "None"))
                    {
                        isFormIdentified = false;
                    }
                }
            }

            return isFormIdentified;
        }


        /// <summary>
        /// Shows the type of the form on cursor.
        /// </summary>
        private void ShowDisplayTextOnCursor(Line cursorRay, string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                var textGraphicStyle = new GraphicStyle();
                textGraphicStyle.FillColor = Color.WhiteSmoke;
                textGraphicStyle.TextColor = Color.Black;
                textGraphicStyle.LineWidth = 2;

                var textPrimitive = TextPrimitive.Create(text, LocationPoint.UC, cursorRay.Origin, 0, 0, new TextPadding(4));

                // The highlight is attached as a child so the hover label and the unidentified
                // forms show together.
                var textGraphic = Graphic.Create(textGraphicStyle, new List<Primitive>() { textPrimitive }, GetUnIdentifiedFormsGraphic());
                this.Rendering = textGraphic;
            }
            else
            {
                this.Rendering = GetUnIdentifiedFormsGraphic();
            }
        }
    }
}
