/*
 * Implements an interactive punch and form tool that previews a sheet-metal form profile under the
 * cursor and creates it on a sheet-metal face or on a 2D datum plane. OnInitialize and
 * SetUpdatedFormProfile choose a profile name, load its parameters and generate mFormProfile
 * through TcFormToolProfileGenerator. Mouse moves, wheel turns and readout edits redraw the
 * preview by mapping the profile contours to the cursor point, rotated by the view model's angle.
 * A left click or Return builds the form data and creates the form inside one undo transaction.
 * All handlers share the mutable fields mProfile, mFormProfile, mSketcherFace, mSheetMetalForm and
 * mFormParameters, so the profile must be generated before rendering or creation can produce
 * curves.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.UndoRedo;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.BoostDesign.ViewModel;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SpaceClaimInfra.Interface.Model.EventArgs;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// SpaceClaim tool for placing punch forms; behaviour shared with other processing tools
    /// (readouts, section plane, notch options, cursor snapping) comes from
    /// TcLaPuProcessingToolBase.
    /// </summary>
    public class TcPunch3DFormTool : TcLaPuProcessingToolBase
    {
        #region Private fields and properties

        /// <summary>
        /// Reference point of the most recently generated profile that had curves; OnInitialize
        /// passes it to UpdateRendering, and it keeps its previous value when a generated profile
        /// has no curves.
        /// </summary>
        private Point mStartPosition;

        /// <summary>
        /// Localized name of the selected form type; both empty and CadViewResources.None mean that
        /// no profile is chosen, and clicks and Return only create a form when it differs from
        /// None.
        /// </summary>
        private string mProfile;

        /// <summary>
        /// Profile produced by TcFormToolProfileGenerator; its curves, contours, bend lines and
        /// reference point drive both the preview and the created form, and it is replaced each
        /// time a profile is generated.
        /// </summary>
        private TsFormProfile mFormProfile;

        /// <summary>
        /// Face the form is placed on; many handlers reassign it from the cursor ray, the section
        /// plane or the profile data, so its value depends on the last call that ran.
        /// </summary>
        private IDesignFace mSketcherFace;

        /// <summary>
        /// Template form taken from the profile data; when non-null, GetFormData builds
        /// template-based form data instead of parameter-based data, and SetUpdatedFormProfile
        /// clears it so a new profile does not reuse the old template.
        /// </summary>
        private SheetMetalForm mSheetMetalForm;

        /// <summary>
        /// The Form Types.
        /// </summary>
        private List<string> mFormTypes;

        /// <summary>
        /// The Form Parameters.
        /// </summary>
        private TcFormParameters mFormParameters;

        /// <summary>
        /// The Form Shape Parameters.
        /// </summary>
        private TcFormShapeParameters mFormShapeParameters;

        /// <summary>
        /// The Command.
        /// </summary>
        private readonly Command mCommand;

        /// <summary>
        /// The view model
        /// </summary>
        private TcPunch3DFormTemplatesViewModel mViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Valdano.DradaRio.BoostDesign.Tools.TcPunch3DFormTool"/> class.
        /// </summary>
        /// <param name="command">Command.</param>
        public TcPunch3DFormTool(Command command)
        {
            mCommand = command;
        }

        /// <summary>
        /// Gets Mvvm view model of this SpaceClaimTool.
        /// </summary>
        public override TcBaseViewModel DataContext { get; set; }

        /// <summary>
        /// Gets option xml file.
        /// </summary>
        public override string OptionsXml
        {
            get { return BoostDesignCommands.PunchToolOptions; }
        }

        #endregion

        #region SpaceClaimTool

        /// <summary>
        /// Occurs when Tool is initialized.
        /// </summary>
        protected override void OnInitialize()
        {
            // Only the union operation is offered to the user; intersection and complement are
            // switched off in the template view model.
            mViewModel = new TcPunch3DFormTemplatesViewModel()
            {
                EnableUnionOperationOption = true,
                EnableIntersectionOperationOption = false,
                EnableComplementOperationOption = false
            };

            // Starts in the mode that allows both sheet-metal faces and 2D planes; OnMouseMove
            // later narrows it to the mode found under the cursor.
            SetNotchCreationOptions(TeToolInteractionContextMode.Both);
            DataContext = mViewModel;

            // Clears contours left from an earlier run so that no stale preview is drawn before a
            // profile is generated.
            mFormProfile.ClearContours();
            mSheetMetalForm = null;
            mViewModel.RotationAngle = 0.0;

            mFormTypes = new List<string>();
            // The list of valid form types is used to accept the default tool type only when it
            // names a known form.
            mFormTypes.AddRange(TcPunch3DFormHelper.GetFormTypes());

            var dataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
            // The current data session supplies the default punch tool type; the stored value is
            // converted to its localized form before it is compared with the localized form type
            // names.
            var defaultTooltypeProvider = dataSessionManager.CurrentDataSession as Valdano.DradaRio.AppFW.BaseFramework.TiDefaultTooltypeProvider;

            if (!string.IsNullOrEmpty(defaultTooltypeProvider.DefaultPunchToolType))
            {
                string defaultProfile = TcPunchToolsLocalizationHelper.ConvertToLocalizedString(defaultTooltypeProvider.DefaultPunchToolType);

                // A default that is not among the form types leaves mProfile unchanged, so any
                // profile set earlier is kept.
                if (mFormTypes.Contains(defaultProfile))
                {
                    mProfile = defaultProfile;
                }
            }

            // Generation is skipped when no profile is selected; the tool still sets its status
            // text and sketcher face below.
            if (mProfile != CadViewResources.None && !string.IsNullOrEmpty(mProfile))
            {
                // sets the shape Parameters
                SetFormParameters();
                try
                {
                    // A profile without property parameters is not generated, so mFormProfile
                    // stays cleared and nothing is previewed.
                    if (mFormParameters.PropertyParameters.Any())
                    {
                        var profileData = GetProfileData();

                        if (!string.IsNullOrEmpty(profileData.Profile))
                        {
                            var profileGenerator = new TcFormToolProfileGenerator(profileData);
                            mFormProfile = profileGenerator.Generate();
                            // The template file type is copied onto the profile because
                            // OnMouseMove and GetContourElements branch on it.
                            mFormProfile.FormTemplateFileType = profileData.FomrTemplateFileType;

                            // Shows or hides the rotation controls for this profile and resets the
                            // rotation angle to zero.
                            SetPlacementOptions(profileData.Profile);

                            if (mFormProfile.ProfileCurves != null && mFormProfile.ProfileCurves.Any())
                            {
                                mStartPosition = mFormProfile.ProfileReferencePoint;
                            }

                            // Draws an initial preview at the reference point; UpdateRendering
                            // does nothing when there is no section plane.
                            UpdateRendering(mStartPosition);
                        }
                    }
                }
                catch (System.InvalidOperationException ex)
                {
                    // Generation errors of these two kinds are shown as status messages, so the
                    // tool still finishes initializing without a profile.
                    TcMessageUtility.ReportStatus(ex);
                }
                catch (System.ArgumentException ex)
                {
                    TcMessageUtility.ReportStatus(ex);
                }
            }

            StatusText = CadViewResources.PunchToolStatusMessage;

            // Runs after profile generation because GetProfileData replaces mSketcherFace; when a
            // section plane exists this sets the face from the active component.
            SetSketcherFace();

            base.OnInitialize();
        }

        /// <summary>
        /// Occurs when Tool is enabled or disabled.
        /// </summary>
        /// <param name="enable">True if tool has been enabled. False if it has been disabled.</param>
        protected override void OnEnable(bool enable)
        {
            // On enable, parameters and the options panel state are refreshed and command events
            // are hooked up; on disable, the profile is dropped so the next enable starts with
            // none selected.
            if (enable)
            {
                UpdateCommandStatus();
                RegisterCommandEvent();
            }
            else
            {
                UnRegisterCommandEvent();
                mProfile = string.Empty;
                if (mFormProfile.ProfileCurves != null)
                {
                    mFormProfile.ClearContours();
                }                
            }

            // Keeps the ribbon command's checked state in step with whether the tool is active.
            mCommand.IsChecked = enable;
            base.OnEnable(enable);
        }

        /// <summary>
        /// Occurs when a readout is edited.
        /// </summary>
        /// <param name="readout">The readout.</param>
        /// <param name="field">The field.</param>
        /// <param name="newValue">The new value</param>
        protected override void OnReadoutEdited(Readout readout, int field, double newValue)
        {
            // Turns the edited readout value into a new cursor point on the sketcher face; the
            // preview is redrawn there and the cursor is then moved to the same point.
            Point cursorPoint = GetUpdatedReadoutPosition(readout, newValue, mSketcherFace);
            TcKernel.Execute(
                "CreateCurve",
                new TdCommandTask(() => UpdateRendering(cursorPoint)));
            EditCursorPosition(cursorPoint, Window);
        }

        /// <summary>
        /// Occurs when a key is pressed.
        /// </summary>
        /// <param name="modifiers">The modifiers.</param>
        /// <param name="code">The keycode.</param>
        /// <returns>A <see cref="bool"/> value which be handled.</returns>
        protected override bool OnKeyDown(Keys modifiers, Keys code)
        {
            // Shift held alone triggers the Shift handling; because this test comes first, Return
            // pressed with Shift does not create a form.
            if (modifiers == Keys.Shift)
            {
                OnShiftKeyDown();
            }
            else if (code == Keys.Return && mProfile != CadViewResources.None)
            {
                // Return places the form at the current cursor ray, the same as a left click.
                CreateForm(InteractionContext.CursorRay);
            }

            return base.OnKeyDown(modifiers, code);
        }

        /// <summary>
        /// Occurs when the mouse cursor is moved.
        /// </summary>
        /// <param name="cursorPos">The cursor position.</param>
        /// <param name="cursorRay">The cursor ray.</param>
        /// <param name="button">The button.</param>
        /// <returns>A value indicating whether the event was handled.</returns>
        protected override bool OnMouseMove(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button)
        {
            // Clears the previous preview first, so nothing is left on screen when there is no
            // section plane or when neither render branch below draws.
            Rendering = null;
            if (SectionPlane != null)
            {
                // For Foil removal of type "Frame Part" a default rectangle profile should be rendered on mouse hover.
                if (mFormProfile.FormTemplateFileType == TeFormTemplateFileType.FrameParts &&
                    !mFormProfile.ProfileCurves.Any() &&
                    mFormProfile.SectionPlane == null &&
                    !string.IsNullOrEmpty(mProfile) &&
                    mProfile != CadViewResources.None)
                {
                    SetFormProfileData();
                }

                bool isSketcherFaceModified = false;
                // The out flag reports whether the face under the cursor changed, and
                // RenderOnSketcherFace passes it on to the readouts.
                mSketcherFace = UpdateSketcherFace(cursorRay, mSketcherFace, out isSketcherFaceModified);

                Point pointOnThePlane;
                // The intersection result is not checked; the point is used as-is to choose the
                // interaction mode.
                SectionPlane.TryIntersectLine(cursorRay, out pointOnThePlane);
                var interactionMode = GetInteractionContextMode(
                    pointOnThePlane,
                    false,
                    false,
                    new List<TcCurveElement>());
                // The notch options follow the mode found under the cursor, either a 2D datum
                // plane or a sheet-metal face.
                SetNotchCreationOptions(interactionMode.ToolInteractionContextMode);

                TcKernel.Execute(
                    "Render",
                    new TdCommandTask(() =>
                    {
                        // The preview goes on a 2D datum plane only when the mode is 2D-plane and
                        // a plane was found; the sheet-metal face branch likewise needs a face.
                        if (interactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.Contour2DPlane && interactionMode.SketcherPlane != null)
                        {
                            RenderOn2DPlane(cursorRay, interactionMode.SketcherPlane);
                        }

                        if (interactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.Both && interactionMode.SketcherFace != null)
                        {
                            // The face found by the mode query replaces the stored face before
                            // rendering, so the readouts and the preview use it.
                            mSketcherFace = interactionMode.SketcherFace;
                            RenderOnSketcherFace(cursorRay, isSketcherFaceModified);
                        }
                    }));
            }

            return base.OnMouseMove(cursorPos, cursorRay, button);
        }

        /// <summary>
        /// Occurs when the mouse wheel is rotated.
        /// </summary>
        /// <param name="cursorPos">The current cursor position.</param>
        /// <param name="delta">The delta.</param>
        /// <returns>Whether the event is handled.</returns>
        protected override bool OnMouseWheel(System.Drawing.Point cursorPos, int delta)
        {
            // Turning the wheel rotates the profile, and this is skipped for circle profiles,
            // which SetPlacementOptions also leaves without rotation controls.
            if (mFormProfile.FormProfile != TeFormingProfile.Circle)
            {
                Line cursorRay = InteractionContext.CursorRay;

                if (SectionPlane != null)
                {
                    // The wheel delta is turned into a new rotation angle, which is stored in the
                    // view model that SetRendering and GetTransformedProfileContours read.
                    mViewModel.RotationAngle = GetUpdatedRotationAngle(delta, mViewModel.RotationAngle);
                    bool isSketcherFaceModified;
                    mSketcherFace = UpdateSketcherFace(cursorRay, mSketcherFace, out isSketcherFaceModified);
                    if (mSketcherFace != null)
                    {
                        Point pointOnThePlane;
                        SectionPlane.TryIntersectLine(cursorRay, out pointOnThePlane);

                        // Readouts are refreshed at the section plane intersection only when a
                        // sketcher face was found.
                        SetReadouts(
                            pointOnThePlane,
                            mSketcherFace,
                            isSketcherFaceModified);
                    }
                }

                if (mSketcherFace != null)
                {
                    // Item2 tells whether the ray hit the sketcher face; only then is the preview
                    // redrawn at the hit point Item1.
                    var point = GetPointOnPlane(cursorRay, mSketcherFace);
                    if (point.Item2)
                    {
                        TcKernel.Execute(
                            "CreateCurve",
                            new TdCommandTask(() => UpdateRendering(point.Item1)));
                    }
                    else
                    {
                        Rendering = null;
                    }
                }
                else
                {
                    // Without a sketcher face, the active datum is used when it qualifies as a 2D
                    // plane for this section plane; otherwise the preview is cleared.
                    var activeDatum = Window.ActiveWindow.ActiveContext.ActiveDatum;
                    if (activeDatum != null && TcPunch3DFormHelper.IsAddOn2DPlane(activeDatum.Master, SectionPlane))
                    {
                        TcKernel.Execute(
                            "RenderOnPlane",
                            new TdCommandTask(() => RenderOn2DPlane(cursorRay, activeDatum)));
                    }
                    else
                    {
                        Rendering = null;
                    }
                }
            }

            return base.OnMouseWheel(cursorPos, delta);
        }

        /// <summary>
        /// Occurs when a mouse button is pressed.
        /// </summary>
        /// <param name="cursorPos">The cursor position.</param>
        /// <param name="cursorRay">The cursor ray.</param>
        /// <param name="button">The button.</param>
        /// <returns>A <see cref="System.Boolean"/> value which indicates that event is handled or not.</returns>
        protected override bool OnMouseDown(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button)
        {
            // Only the left button creates a form, and only when a profile other than None is
            // selected; the event is passed to the base class in every case.
            if (button == MouseButtons.Left && mProfile != CadViewResources.None)
            {
                CreateForm(cursorRay);
            }

            return base.OnMouseDown(cursorPos, cursorRay, button);
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Blanking the command text and then restoring it changes the text twice but leaves the
        /// same value, so the placement options group in the options panel is refreshed.
        /// </summary>
        private static void ForceOptionPanelRefresh()
        {
            var command = Command.GetCommand("PunchPlacementOptionsGroupCommand");
            if (command != null)
            {
                string cmdText = command.Text;
                command.Text = string.Empty;
                command.Text = cmdText;
            }
        }

        /// <summary>
        /// Creates the form.
        /// </summary>
        /// <param name="cursorRay">Cursor ray.</param>
        private void CreateForm(Line cursorRay)
        {
            var undoManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiSpaceClaimUndoManager>();
            // The transaction opens before the form data is computed, so a failure there rolls back
            // and stops a transaction that was started.
            undoManager.StartTransaction();
            try
            {
                bool isSketcherFaceModified;
                // Refreshes the sketcher face from the click ray so the form data is built for the
                // face under the cursor.
                mSketcherFace = UpdateSketcherFace(cursorRay, mSketcherFace, out isSketcherFaceModified);
                var partThickness = GetPartThickness();
                // Form data is computed before the write block and captured by the task; with no
                // profile curves it holds empty contours.
                var sheetMetalFormData = GetFormData(cursorRay, partThickness);

                var pointOnThePlane = GetReadoutTargetPoint(cursorRay);
                // The mode is worked out again at the click point, so creation follows the same
                // face-or-plane choice as the preview.
                var interactionMode = GetInteractionContextMode(
                    pointOnThePlane,
                    false,
                    false,
                    new List<TcCurveElement>());

                // All model changes happen inside this write task, within the undo transaction
                // opened above.
                WriteBlock.ExecuteTask("CreateCurve", new Task(() =>
                {
                    if (interactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.Both)
                    {
                        // A face already set on the form data is kept; the one from the mode query
                        // is only a fallback.
                        if (sheetMetalFormData.SketcherFace == null)
                        {
                            sheetMetalFormData.SketcherFace = interactionMode.SketcherFace;
                        }

                        var forms = TcFormFactory.CreateForms(sheetMetalFormData).ToList();
                        foreach (var formNCad in forms)
                        {
                            // Each created form gets the profile name, alternative text and
                            // geometry, and the template text through SetTextAttributes.
                            SetTextAttributes(formNCad.Master, sheetMetalFormData);
                        }
                    }
                    else if (interactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.Contour2DPlane && interactionMode.SketcherPlane != null)
                    {
                        // On a 2D plane the contours are placed at the form data's start point and
                        // flattened into one curve list for the bounds check.
                        List<TsProfileContour> contours = GetTransformedProfileContours(sheetMetalFormData.StartPoint).ToList();

                        List<ITrimmedCurve> curves = new List<ITrimmedCurve>();
                        foreach (TsProfileContour contour in contours)
                        {
                            curves.AddRange(contour.ContourCurves.Select(cv => cv.Curve));
                        }

                        // The form is created only when the placed profile passes the datum
                        // plane's bounding-box test; otherwise nothing is added and the
                        // transaction still closes.
                        if (IsPointInBoundigBox(interactionMode.SketcherPlane, curves))
                        {
                            // Readouts are reset when the datum plane has no curves yet, before
                            // the first form is created on it.
                            if (!interactionMode.SketcherPlane.Curves.Any())
                            {
                                ResetReadouts();
                            }

                            var option = mViewModel.GetTemplateCreationOption();

                            var alternativeText = mFormParameters.GetValue("AlternativeText");
                            sheetMetalFormData.AlternativeText = alternativeText;
                            Tc2DFormFeatureExtensions.CreateForm(option, contours, interactionMode.SketcherPlane, sheetMetalFormData);
                        }
                    }
                }));
            }
            catch (TcGeometryException)
            {
                // A geometry failure undoes the partial transaction; StopTransaction in the finally
                // block then runs on the success path, the rollback path and any other exception.
                undoManager.RollbackTransaction();
            }
            finally
            {
                undoManager.StopTransaction();
            }
        }

        private void SetTextAttributes(DocObject docObject, TsSheetMetalFormData formData)
        {
            // The profile is stored in its language-neutral form, so the localized UI name is
            // converted back before it is written to the attributes.
            var profile = TcPunchToolsLocalizationHelper.ConvertFromLocalizedString(mProfile);
            var alternativeText = mFormParameters.GetValue("AlternativeText");
            var alternativeGeometry = mFormParameters.GetValue("AlternativeGeometry");
            SetTextAttributes(docObject, formData, profile, alternativeText, alternativeGeometry, mFormProfile.ProcessingTemplateText);
        }

        /// <summary>
        /// Sets the face only when a section plane exists and returns whether it did; with no
        /// section plane the old face is left unchanged.
        /// </summary>
        private bool SetSketcherFace()
        {
            var activeComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();
            if (SectionPlane != null)
            {
                mSketcherFace = TcFoilRemovalHelper.GetSketcherDesignFace(activeComponent, SectionPlane);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the command status.
        /// </summary>
        private void UpdateCommandStatus()
        {
            // Parameters are reloaded from mProfile; an empty or None profile yields empty
            // parameter sets.
            SetFormParameters();

            // The form type list is built here as well when it does not exist yet, for example
            // when this runs before OnInitialize has filled it.
            if (mFormTypes == null)
            {
                mFormTypes = new List<string>();
                mFormTypes.AddRange(TcPunch3DFormHelper.GetFormTypes());
            }

            var partThickness = GetPartThickness();
            // Options panel commands are enabled or disabled from the current parameters and the
            // part thickness.
            TcPunch3DFormHelper.SetOptionsPanelCommandState(mFormParameters, partThickness);
        }

        /// <summary>
        /// Rendering needs the section plane frame, so the preview is skipped when none exists.
        /// </summary>
        private void UpdateRendering(Point point)
        {
            if (SectionPlane != null)
            {
                SetRendering(point);
            }
        }

        /// <summary>
        /// Public entry point for switching the selected profile, for example from the templates
        /// view; it clears the template file path and the template form so the new profile starts
        /// fresh.
        /// </summary>
        public void SetUpdatedFormProfile(string newFormProfile)
        {
            mViewModel.FilePath = string.Empty;
            mSheetMetalForm = null;
            mProfile = newFormProfile;
            if (mFormProfile.ProfileCurves != null)
            {
                mFormProfile.ClearContours();
            }

            // Parameters must be loaded before SetFormProfileData, because GetProfileData reads
            // mFormParameters and mFormShapeParameters.
            UpdateCommandStatus();
            ForceOptionPanelRefresh();
            SetSketcherFace();
            if (!string.IsNullOrEmpty(mProfile) && mProfile != CadViewResources.None)
            {
                // A profile is generated only for a real selection; choosing None leaves the
                // cleared profile, which draws nothing.
                SetFormProfileData();
            }
        }

        private void SetRendering(Point point)
        {           
            // With no profile curves the matrix stays Identity and the bend list stays empty, so
            // Rendering becomes an empty graphic.
            List<Graphic> graphics = new List<Graphic>();
            Matrix transformToOriginalPositionMatrix = Matrix.Identity;
            List<CurveSegment> bendCurves = new List<CurveSegment>();

            if (mFormProfile.ProfileCurves != null && mFormProfile.ProfileCurves.Any())
            {
                // Profile curves are mapped into the section plane's frame, then moved to the
                // point and rotated by GetTransformation.
                Matrix mappingMatrix = Matrix.CreateMapping(SectionPlane.Frame);
                transformToOriginalPositionMatrix = GetTransformation(point, mFormProfile.ProfileReferencePoint, mViewModel.RotationAngle);
                Dictionary<CurveSegment, TcCurveElement> curveElements = GetContourElements(mappingMatrix);
                var templateCreationOption = mViewModel.GetTemplateCreationOption();
                // Whether the contour is drawn open is taken from the first processing contour of
                // the profile.
                graphics.AddRange(GetContourGraphics(point, templateCreationOption, transformToOriginalPositionMatrix, curveElements, mFormProfile.ProcessingContours.First().IsOpen));
                bendCurves = GetBends(mappingMatrix, mFormProfile.BendLineDict).ToList();
            }

            if (bendCurves.Any())
            {
                graphics.Add(CreateBendGraphic(bendCurves, transformToOriginalPositionMatrix));
            }

            Rendering = Graphic.Create(ContourStyle, null, graphics, default(Matrix), MeshEdgeDisplay.None);
        }

        private Dictionary<CurveSegment, TcCurveElement> GetContourElements(Matrix mapping)
        {
            // Customer templates always show every curve; other templates drop the outer curves
            // when bends or inner curves exist.
            List<TcCurveElement> filteredElements = mFormProfile.ProfileCurves.ToList();
            if (mFormProfile.FormTemplateFileType != TeFormTemplateFileType.CustomerTemplates)
            {
                if (mFormProfile.BendLineDict.Any() || mFormProfile.ProfileCurves.Any(cv => !cv.IsOuter))
                {
                    // For example, one outer and two inner curves leave the two inner curves; a
                    // profile whose curves are all outer and that has no bends keeps them all.
                    filteredElements = mFormProfile.ProfileCurves.Where(cv => !cv.IsOuter).ToList();
                }
            }

            // Each curve element is keyed by a copy of its curve transformed into section plane
            // coordinates, which the contour graphics are built from.
            return filteredElements.ToDictionary(
                curveSegment => curveSegment.Curve.CreateTransformedCopy(mapping));
        }

        /// <summary>
        /// The set form parameters.
        /// </summary>
        private void SetFormParameters()
        {
            // A missing profile gets new empty parameter objects rather than null, so later
            // GetValue, HasParameter and Any calls still have an object to work on.
            if (mProfile != CadViewResources.None && !string.IsNullOrEmpty(mProfile))
            {
                mFormParameters = TcPunch3DFormHelper.GetFormParameters(mProfile);
                mFormShapeParameters = TcPunch3DFormHelper.GetFormShapeParameters(mProfile);
            }
            else
            {
                mFormParameters = new TcFormParameters();
                mFormShapeParameters = new TcFormShapeParameters();
            }
        }

        /// <summary>
        /// Gets the profile data.
        /// </summary>
        /// <returns>ProfileData.</returns>
        private TsFormProfileData GetProfileData()
        {
            var formType = TcPunch3DFormHelper.GetFormType(mProfile);
            // Replaces the stored sketcher face with the helper's face before the profile data is
            // built.
            mSketcherFace = TcPunch3DFormHelper.GetSketcherDesignFace();
            var partThickness = GetPartThickness();

            var profileData = TcPunch3DFormProfileDataProvider.GetProfileData(
                formType, mSketcherFace, mFormParameters, mFormShapeParameters, partThickness,
                Is2DPlaneActivated(), SectionPlane);
            // The template form is only overwritten when the new data has one, so otherwise any
            // earlier template form stays in place.
            if (profileData.SheetMetalForm != null)
            {
                mSheetMetalForm = profileData.SheetMetalForm;
            }

            return profileData;
        }

        /// <summary>
        /// Gets the form data.
        /// </summary>
        /// <param name="cursorRay">Ray from cursor position.</param>
        /// <param name="partThickness">The part thickness.</param>
        /// <returns>The TcSheetMetalFormData.</returns>
        private TsSheetMetalFormData GetFormData(Line cursorRay, double partThickness)
        {
            bool isSketcherFaceModified;
            // The face is refreshed from the ray again here, so GetFormData can be called on its
            // own.
            mSketcherFace = UpdateSketcherFace(cursorRay, mSketcherFace, out isSketcherFaceModified);

            // A snapped point is used, so the created form lands where snapping places it rather
            // than at the raw ray hit.
            Point pointOnPlane = GetSnappedPoint(cursorRay);
            TsSheetMetalFormData sheetMetalFormData;

            if (mFormProfile.ProfileCurves != null && mFormProfile.ProfileCurves.Any())
            {
                string direction;
                // The form direction may be missing; in that case null is passed on to the
                // template form data.
                mFormParameters.TryGetValue("FormDirection", out direction);

                // Contours are placed at the snapped point using the current rotation angle and
                // form direction.
                var profilePoints = GetTransformedProfileContours(pointOnPlane);
                if (mSheetMetalForm != null)
                {
                    sheetMetalFormData = TcPunch3DFormHelper.GetTemplateFormData(
                        profilePoints,
                        mSketcherFace,
                        mSheetMetalForm,
                        mProfile,
                        pointOnPlane,
                        mFormProfile.FormProfile,
                        mViewModel.RotationAngle,
                        direction);

                    // Template-based data also records the template file path from the parameters.
                    sheetMetalFormData.TemplateFilePath = mFormParameters.GetValue("FilePath");
                }
                else
                {
                    sheetMetalFormData = TcPunch3DFormHelper.GetFormData(
                        profilePoints,
                        mSketcherFace,
                        mFormParameters,
                        mProfile,
                        mFormProfile.FormProfile,
                        mViewModel.RotationAngle,
                        pointOnPlane,
                        partThickness);
                }

                // Tool id and name are copied only when the parameters have them; the name is
                // stored in its language-neutral form.
                if (mFormParameters.HasParameter("ToolId"))
                {
                    sheetMetalFormData.DatabaseToolId = mFormParameters.GetValue("ToolId");
                }

                if (mFormParameters.HasParameter("ToolName"))
                {
                    sheetMetalFormData.DatabaseToolName = TcPunchToolsLocalizationHelper.ConvertFromLocalizedString(mFormParameters.GetValue("ToolName"));
                }

                // Bend lines get their own transformed segments so the created form carries bends
                // placed like the contours.
                if(mFormProfile.BendLineDict.Any())
                {
                    Dictionary<TcBend, List<CurveSegment>> bendCurveSegementDict = this.GetTransformedCurveSegmentsForBends(pointOnPlane);
                    sheetMetalFormData.SetBendLineDict(bendCurveSegementDict);
                }
            }
            else
            {
                // Without profile curves the data has no forming type, no contours and the current
                // face, so nothing is formed from it.
                sheetMetalFormData = new TsSheetMetalFormData(
                    TeFormingType.None,
                    new List<TsProfileContour>(),
                    0.0,
                    mSketcherFace,
                    TeFormingProfile.Null,
                    0.0,
                    1
                );
            }

            return sheetMetalFormData;
        }

        /// <summary>
        /// Sets the placement options.
        /// </summary>
        /// <param name="profile">The profile.</param>
        private void SetPlacementOptions(string profile)
        {
            var placementOptionsGroupCommand = Command.GetCommand("PunchPlacementOptionsGroupCommand");
            var profileOrientationLabelCommand = Command.GetCommand("PunchProfileOrientationLabelCmd");
            var rotationAngleCommand = Command.GetCommand("PunchSetOrientationCmd");

            // All three placement commands are hidden and disabled and the angle is reset to zero
            // for every profile, so a new profile never keeps an earlier rotation.
            placementOptionsGroupCommand.IsEnabled = false;
            placementOptionsGroupCommand.IsVisible = false;
            profileOrientationLabelCommand.IsVisible = false;
            profileOrientationLabelCommand.IsEnabled = false;
            rotationAngleCommand.IsVisible = false;
            rotationAngleCommand.IsEnabled = false;
            mViewModel.RotationAngle = 0.0;

            // Any profile name containing "Circle" keeps the controls hidden; every other profile
            // shows them with the angle text set to "0".
            if (!profile.Contains("Circle"))
            {
                placementOptionsGroupCommand.IsEnabled = true;
                placementOptionsGroupCommand.IsVisible = true;
                profileOrientationLabelCommand.IsVisible = true;
                profileOrientationLabelCommand.IsEnabled = true;
                rotationAngleCommand.IsVisible = true;
                rotationAngleCommand.IsEnabled = true;
                rotationAngleCommand.Text = mViewModel.RotationAngle.ToString();
            }
        }

        /// <summary>
        /// Gets the profile points.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>A list of points.</returns>
        private IEnumerable<TsProfileContour> GetTransformedProfileContours(Point point)
        {
            List<TsProfileContour> transformedProfileContours = new List<TsProfileContour>();
            List<TsProfileContour> profileContours = new List<TsProfileContour>();
            // Processing contours are used when mProfile is exactly "None"; otherwise the 2D
            // profile contours are used when the profile has contours.
            if (mProfile == "None" && mFormProfile.ProcessingContours != null)
            {
                profileContours.AddRange(mFormProfile.ProcessingContours);
            }
            else if (mFormProfile.ProfileContours != null)
            {
                profileContours.AddRange(mFormProfile.Get2DPrfofileContours());
            }

            if (profileContours.Any())
            {
                string direction;
                mFormParameters.TryGetValue("FormDirection", out direction);
                // A missing form direction counts as "1", the non-opposite direction in
                // GetReferenceFrame; a non-numeric value makes Convert.ToInt32 throw
                // FormatException.
                if (string.IsNullOrEmpty(direction))
                {
                    direction = "1";
                }

                var referenceFrame = GetReferenceFrame(point, System.Convert.ToInt32(direction));

                Matrix mappingMatrix = Matrix.CreateMapping(referenceFrame);
                Point origin = referenceFrame.Origin;
                // The profile reference point is mapped into the frame, and the translation then
                // moves that mapped point onto the frame origin.
                Point transformedPoint = mappingMatrix * mFormProfile.ProfileReferencePoint;
                Matrix translationMatrix = Matrix.CreateTranslation(origin - transformedPoint);

                Line axis = Line.Create(origin, referenceFrame.DirZ);
                double angle = mViewModel.RotationAngle;
                // Rotation is about the frame's Z axis through its origin, so the reference point
                // stays fixed while the profile turns around it.
                Matrix rotationMatrix = Matrix.CreateRotation(axis, angle) * translationMatrix;

                foreach (TsProfileContour contour in profileContours)
                {
                    // The combined matrix maps first, then translates, then rotates; for a frame
                    // built at the cursor point, the reference point ends up exactly at that
                    // point.
                    var translatedCurves = contour.GetTramformedCurveElements(rotationMatrix * mappingMatrix);
                    // Each contour keeps its outer and open flags; only its curves are
                    // transformed.
                    transformedProfileContours.Add(new TsProfileContour(translatedCurves, contour.IsOuter, contour.IsOpen));
                }
            }

            return transformedProfileContours;
        }

        /// <summary>
        /// Method to get the transformed curve segments for Bend.
        /// </summary>
        /// <param name="point">point</param>
        /// <returns>Dictionary containing TcBend amd List of transformed curveSegment for each bend</returns>
        private Dictionary<TcBend, List<CurveSegment>> GetTransformedCurveSegmentsForBends(Point point)
        {
            string direction;
            mFormParameters.TryGetValue("FormDirection", out direction);

            // Unlike the contour path, an empty direction falls back to the section plane frame
            // itself rather than a frame at the point.
            Frame referenceFrame = !string.IsNullOrEmpty(direction)
                ? this.GetReferenceFrame(point, System.Convert.ToInt32(direction))
                : SectionPlane.Frame;

            return GetTransformedCurveSegmentsForBends(referenceFrame, mViewModel.RotationAngle, mFormProfile);
        }

        /// <summary>
        /// Gets the reference frame alligned to creation plane
        /// </summary>
        /// <param name="point">refrence point</param>
        /// <param name="formDirection">form directiom</param>
        /// <returns>Returns Reference frame</returns>
        private Frame GetReferenceFrame(Point point, int formDirection)
        {
            // The section plane frame is returned unchanged when direction is -1 and no opposite
            // face is found.
            Frame referenceFrame = SectionPlane.Frame;

            if (this.mSketcherFace != null)
            {
                // Direction -1 places the form from the opposite side of the sheet; any other
                // value uses the sketcher face.
                if (formDirection == -1)
                {
                    var oppositeFace = mSketcherFace.Parent.Parent.SheetMetal.GetOppositeFace(mSketcherFace);
                    if (oppositeFace != null)
                    {
                        // The point is projected onto the opposite face in model coordinates, and
                        // the frame origin is put on that face.
                        var pointProjectedOnSketcherPlane = oppositeFace.Shape.Geometry.CreateTransformedCopy(ComponentPlacement).ProjectPoint(point).Point;
                        var geometry = oppositeFace.Shape.GetGeometry<Plane>().CreateTransformedCopy(ComponentPlacement);
                        var directionX = Direction.Create(geometry.Frame.DirX.X, geometry.Frame.DirX.Y, geometry.Frame.DirX.Z);
                        var directionY = Direction.Create(geometry.Frame.DirY.X, geometry.Frame.DirY.Y, geometry.Frame.DirY.Z);
                        // Negating only X also reverses the frame's Z (X × Y), so the frame normal
                        // is set relative to the section plane's normal.
                        referenceFrame = geometry.Frame.DirZ == SectionPlane.Frame.DirZ
                            ? Frame.Create(pointProjectedOnSketcherPlane, directionX, directionY)
                            : Frame.Create(pointProjectedOnSketcherPlane, -directionX, directionY);
                    }
                }
                else
                {
                    var geometry = mSketcherFace.Shape.GetGeometry<Plane>().CreateTransformedCopy(ComponentPlacement);
                    var directionX = Direction.Create(geometry.Frame.DirX.X, geometry.Frame.DirX.Y, geometry.Frame.DirX.Z);
                    var directionY = Direction.Create(geometry.Frame.DirY.X, geometry.Frame.DirY.Y, geometry.Frame.DirY.Z);

                    // For Form Profile type "Open Cross Section" only, change the frame so that the profile always passes through every point on the sketcher face.  
                    var formingType = TcPunch3DFormHelper.GetFormingType(TcPunchToolsLocalizationHelper.ConvertFromLocalizedString(mProfile));
                    // For opened cross sections on a reversed face, X is negated, which reverses
                    // the frame's Z so the profile follows the face's actual orientation.
                    if (mSketcherFace != null && mSketcherFace.Shape.IsReversed && formingType == TeFormingType.OpenedCrossection)
                    {
                        directionX = -directionX;
                    }

                    referenceFrame = Frame.Create(point, directionX, directionY);
                }
            }
            else
            {
                // Without a sketcher face the frame comes from the section plane at the given
                // point.
                referenceFrame = this.GetSectionPlaneFrame(point);
            }

            return referenceFrame;
        }

        private void RenderOn2DPlane(Line line, IDatumPlane sketcherPlane)
        {
            Rendering = null;
            // The preview is placed by intersecting the ray with the datum plane's own geometry,
            // not with the section plane.
            Plane sectionPlane = sketcherPlane.Shape.GetGeometry<Plane>();
            sectionPlane.TryIntersectLine(line, out Point pointOnThePlane);
            var profileCurves = GetTransformedProfileContours(pointOnThePlane).SelectMany(cont => cont.ContourCurves);
            SetReadouts2DPlane(pointOnThePlane, sketcherPlane);
            // Like 2D creation, the preview is drawn only when the placed profile passes the
            // plane's bounding-box test.
            if (IsPointInBoundigBox(sketcherPlane, profileCurves.Select(cv => cv.Curve)))
            {
                UpdateRendering(pointOnThePlane);
            }
            else
            {
                Rendering = null;
            }
        }

        private void RenderOnSketcherFace(Line cursorRay, bool isSketcherFaceModified)
        {
            // Stays at the default point when there is no sketcher face; the render below then
            // depends only on GetPointOnPlane.
            Point pointOnThePlane = new Point();

            if (mSketcherFace != null)
            {
                SectionPlane.TryIntersectLine(cursorRay, out pointOnThePlane);

                SetReadouts(
                    pointOnThePlane,
                    mSketcherFace,
                    isSketcherFaceModified);
            }

            var point = GetPointOnPlane(cursorRay, mSketcherFace);
            if (point.Item2)
            {
                // The preview is drawn at the section plane intersection, while Item2 only decides
                // whether to draw at all.
                TcKernel.Execute(
                    "CreateCurve",
                    new TdCommandTask(() => UpdateRendering(pointOnThePlane)));
            }
            else
            {
                Rendering = null;
            }
        }

        /// <summary>
        /// Same generation steps as in OnInitialize, but without the parameter check, the selection
        /// check or an initial render; the callers check the selection themselves.
        /// </summary>
        private void SetFormProfileData()
        {
            try
            {
                var profileData = GetProfileData();
                var profileGenerator = new TcFormToolProfileGenerator(profileData);
                // If generation throws, mFormProfile keeps its previous value; if
                // SetPlacementOptions throws, the new profile is already stored.
                mFormProfile = profileGenerator.Generate();
                mFormProfile.FormTemplateFileType = profileData.FomrTemplateFileType;

                SetPlacementOptions(profileData.Profile);

                if (mFormProfile.ProfileCurves != null && mFormProfile.ProfileCurves.Any())
                {
                    mStartPosition = mFormProfile.ProfileReferencePoint;
                }
            }
            catch (System.InvalidOperationException ex)
            {
                // Reported as a status message so a mouse move or a profile switch does not end
                // with an unhandled exception.
                TcMessageUtility.ReportStatus(ex);
            }
            catch (System.ArgumentException ex)
            {
                TcMessageUtility.ReportStatus(ex);
            }
        }

        #endregion
    }
}
