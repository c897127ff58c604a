/*
 * Runs an interactive punch tool that previews a punch profile under the cursor and turns it into
 * a sheet-metal form on a left click or Return. Mouse-move, wheel and readout handlers refresh the
 * sketcher face kept in mSketcherFace, the readouts and status text, then rebuild the Rendering
 * preview inside TcKernel.Execute tasks. CreateForm builds TsSheetMetalFormData through
 * GetFormData and chooses by interaction mode: 3D forms go through TcFormFactory inside a
 * WriteBlock task, 2D forms through Tc2DFormFeatureExtensions, all within one undo transaction.
 * Every placement goes through GetTransformedProfileContours, which maps the profile into a
 * reference frame, moves its reference point to the frame origin and rotates it by the view
 * model's RotationAngle. OnInitialize must run before any handler, because that is where
 * mViewModel is created.
 */
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.UndoRedo;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.Interface.SpaceClaimInfra.UIFramework;
using Valdano.DradaRio.Interface.SpaceClaimInfra.ViewManagement;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SpaceClaimInfra.ViewManagement;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.SystemServices;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Extensibility;
using SpaceClaim.Api.V16.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Uses SectionPlane, Rendering, readout helpers, snapping and the contour and bend-line styles
    /// as inherited members, and adds punch-specific form data and preview on top of them.
    /// </summary>
    public class TcPunchCreationTool : TcLaPuProcessingToolBase
    {
        /// <summary>
        /// Sketcher face used to create form
        /// </summary>
        private IDesignFace mSketcherFace;

        /// <summary>
        /// The ribbon command that launched the tool; its IsChecked flag follows the tool's enabled
        /// state in OnEnable.
        /// </summary>
        readonly Command mCommand;

        /// <summary>
        /// Created in OnInitialize and used by nearly every method for the profile, tool info and
        /// rotation angle, so it is null until initialization.
        /// </summary>
        private TcPunchCreationToolViewModel mViewModel;

        public TcPunchCreationTool(Command command)
        {
            mCommand = command;
        }

        /// <summary>
        /// Set to mViewModel during OnInitialize so the options panel binds to the same instance
        /// the tool reads.
        /// </summary>
        public override TcBaseViewModel DataContext { get; set; }

        public override string OptionsXml
        {
            get
            {
                return BoostDesignCommands.PunchCreationToolOptions;
            }
        }

        protected override void OnInitialize()
        {
            mViewModel = new TcPunchCreationToolViewModel();

            // Only the union operation can be chosen in this tool; intersection and complement
            // stay disabled.
            mViewModel.EnableUnionOperationOption = true;
            mViewModel.EnableIntersectionOperationOption = false;
            mViewModel.EnableComplementOperationOption = false;

            // Starts in the 3D-profile mode so the notch options are valid before the first mouse
            // move sets them from the detected mode.
            SetNotchCreationOptions(TeToolInteractionContextMode.Close3DPlaneProfileOn);

            DataContext = mViewModel;

            // SetPlacementOptions resets the angle again and shows it in the orientation field, so
            // the field starts at 0.
            mViewModel.RotationAngle = 0;

            SetPlacementOptions();

            StatusText = CadViewResources.PunchToolStatusMessage;

            // The base initialization runs last, after the view model, options and status text are
            // in place.
            base.OnInitialize();
        }

        protected override void OnEnable(bool enable)
        {
            if (enable)
            {
                // Command events are registered on enable and removed on disable, so each
                // activation pairs with one deactivation.
                RegisterCommandEvent();
            }
            else
            {
                UnRegisterCommandEvent();
            }

            mCommand.IsChecked = enable;
            base.OnEnable(enable);
        }

        protected override void OnReadoutEdited(Readout readout, int field, double newValue)
        {
            // The edited readout value is turned into a new cursor position relative to the
            // current sketcher face.
            var cursorPoint = GetUpdatedReadoutPosition(readout, newValue, mSketcherFace);

            // The preview is redrawn at the new point inside a kernel task, and the cursor is then
            // moved there so later moves continue from the edited value.
            TcKernel.Execute("CreateCurve", new TdCommandTask(
                () =>
                {
                    UpdateRendering(cursorPoint);
                }));

            EditCursorPosition(cursorPoint, Window);
        }

        protected override bool OnKeyDown(Keys modifiers, Keys code)
        {
            // The exact equality means Shift combined with another modifier does not take this
            // branch.
            if (modifiers == Keys.Shift)
            {
                OnShiftKeyDown();
            }
            else if (code == Keys.Return)
            {
                // Return places the form at the current cursor ray, the same path as a left click.
                CreateForm(InteractionContext.CursorRay);
            }

            return base.OnKeyDown(modifiers, code);
        }

        protected override bool OnMouseMove(System.Drawing.Point cursorPos, Line cursorRay, System.Windows.Forms.MouseButtons button)
        {
            // The preview is cleared first, so without a section plane nothing is drawn at all.
            Rendering = null;
            if (SectionPlane != null)
            {
                Point pointOnPlane;
                bool isSketcherFaceModified;
                mSketcherFace = UpdateSketcherFace(cursorRay, mSketcherFace, out isSketcherFaceModified);

                SectionPlane.TryIntersectLine(cursorRay, out pointOnPlane);
                // The detected mode drives the status text, the notch options and which of the two
                // render branches below runs.
                var interactionMode = GetInteractionContextMode(pointOnPlane, false, false, new List<TcCurveElement>());
                SetStatusText(interactionMode.ToolInteractionContextMode);
                SetNotchCreationOptions(interactionMode.ToolInteractionContextMode);

                TcKernel.Execute("Render", new TdCommandTask(
                    () =>
                    {
                        if (interactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.Close2DPlaneProfileOn && interactionMode.SketcherPlane != null)
                        {
                            // In 2D mode the preview is built from the trimmed curves of every
                            // transformed contour placed at the plane point.
                            var transformedContours = GetTransformedProfileContours(pointOnPlane);
                            var cvs = new List<ITrimmedCurve>();
                            foreach (TsProfileContour contour in transformedContours)
                            {
                                cvs.AddRange(contour.ContourCurves.Select(cv => cv.Curve).ToList());
                            }
                            RenderOn2DPlane(pointOnPlane, interactionMode.SketcherPlane, cvs);
                        }

                        if (interactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.Close3DPlaneProfileOn && interactionMode.SketcherFace != null)
                        {
                            // In 3D mode the face found by mode detection replaces the stored face
                            // before rendering on it.
                            mSketcherFace = interactionMode.SketcherFace;
                            RenderOnSketcherFace(cursorRay, isSketcherFaceModified);
                        }
                    }));
            }

            return base.OnMouseMove(cursorPos, cursorRay, button);
        }

        protected override bool OnMouseWheel(System.Drawing.Point cursorPos, int delta)
        {
            var ray = InteractionContext.CursorRay;
            if (SectionPlane != null)
            {
                // The wheel delta turns the rotation angle, which GetTransformedProfileContours
                // and SetRendering then apply.
                mViewModel.RotationAngle = GetUpdatedRotationAngle(delta, mViewModel.RotationAngle);

                bool isSketcherFaceModified;
                mSketcherFace = UpdateSketcherFace(ray, mSketcherFace, out isSketcherFaceModified);

                if (mSketcherFace != null)
                {
                    Point pointOnPlane;
                    SectionPlane.TryIntersectLine(ray, out pointOnPlane);
                    SetReadouts(pointOnPlane, mSketcherFace, isSketcherFaceModified);
                }
            }

            // With a sketcher face the preview is drawn only when GetPointOnPlane reports a hit in
            // Item2; otherwise the active datum plane is tried.
            if (mSketcherFace != null)
            {
                var point = GetPointOnPlane(ray, mSketcherFace);

                if (point.Item2)
                {
                    TcKernel.Execute("CreateCurve", new TdCommandTask(
                        () =>
                        {
                            UpdateRendering(point.Item1);
                        }));
                }
                else
                {
                    Rendering = null;
                }
            }
            else
            {
                // Without a sketcher face, the active datum of the active window is the only other
                // target for the preview.
                IDatumPlane datumPlane = Window.ActiveWindow.ActiveContext.ActiveDatum;
                // The preview is drawn only if that datum plane qualifies as a 2D target for the
                // section plane; otherwise it is cleared.
                if (datumPlane != null && TcPunch3DFormHelper.IsAddOn2DPlane(datumPlane.Master, SectionPlane))
                {
                    Point point;
                    datumPlane.Shape.GetGeometry<Plane>().TryIntersectLine(ray, out point);
                    var transformedContours = GetTransformedProfileContours(point);
                    var cvs = new List<ITrimmedCurve>();
                    foreach (TsProfileContour contour in transformedContours)
                    {
                        cvs.AddRange(contour.ContourCurves.Select(cv => cv.Curve).ToList());
                    }

                    TcKernel.Execute("RenderOnPlane", new TdCommandTask(
                        () =>
                        {
                            RenderOn2DPlane(point, datumPlane, cvs);
                        }));
                }
                else
                {
                    Rendering = null;
                }
            }

            return base.OnMouseWheel(cursorPos, delta);
        }

        protected override bool OnMouseDown(System.Drawing.Point cursorPos, Line cursorRay, System.Windows.Forms.MouseButtons button)
        {
            // Only the left button creates a form; other buttons just reach the base handler.
            if (button == MouseButtons.Left)
            {
                CreateForm(cursorRay);
            }

            return base.OnMouseDown(cursorPos, cursorRay, button);
        }

        private void CreateForm(Line cursorRay)
        {
            var undoManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiSpaceClaimUndoManager>();
            // The transaction starts before the form data and interaction mode are computed. Any
            // TcGeometryException raised inside is rolled back, and StopTransaction runs afterwards
            // in every case.
            undoManager.StartTransaction();
            try
            {
                bool isSketcherFaceModified;
                // The face is refreshed here and again inside GetFormData, so both use the face
                // under this ray.
                mSketcherFace = UpdateSketcherFace(cursorRay, mSketcherFace, out isSketcherFaceModified);

                // Form data is built before the mode is known; the 3D branch uses it directly and
                // the 2D branch passes it along with its own contours.
                TsSheetMetalFormData formData = GetFormData(cursorRay);
                Point pointOnPlane = GetReadoutTargetPoint(cursorRay);
                TsToolInteractionContextMode interactionMode = GetInteractionContextMode(pointOnPlane, false, false, new List<TcCurveElement>());

                // Created objects are listed first and each master then receives the text
                // attributes from the tool description.
                if (interactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.Close3DPlaneProfileOn)
                {
                    WriteBlock.ExecuteTask("CreateCurve", new Task(
                        () =>
                        {
                            foreach (IDocObject docObject in TcFormFactory.CreateForms(formData).ToList())
                            {
                                SetTextAttributes(docObject.Master, formData);
                            }
                        }));
                }
                else if (interactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.Close2DPlaneProfileOn && interactionMode.SketcherPlane != null)
                {
                    // ToList materializes the contours once, so the bounding-box check and form
                    // creation use the same instances.
                    var transformedContours = GetTransformedProfileContours(pointOnPlane).ToList();
                    var cvs = new List<ITrimmedCurve>();
                    foreach (TsProfileContour contour in transformedContours)
                    {
                        cvs.AddRange(contour.ContourCurves.Select(cv => cv.Curve).ToList());
                    }

                    // A 2D form is created only when IsPointInBoundigBox accepts the curves on the
                    // sketcher plane; otherwise nothing happens.
                    if (IsPointInBoundigBox(interactionMode.SketcherPlane, cvs))
                    {
                        // Readouts are reset when the sketcher plane holds no curves yet.
                        if (!interactionMode.SketcherPlane.Curves.Any())
                        {
                            ResetReadouts();
                        }

                        Tc2DFormFeatureExtensions.CreateForm(mViewModel.GetTemplateCreationOption(), transformedContours, interactionMode.SketcherPlane, formData);
                    }
                }
            }
            catch (TcGeometryException)
            {
                // Only TcGeometryException is caught; any other exception still propagates once
                // the finally block has run.
                undoManager.RollbackTransaction();
            }
            finally
            {
                // Reached after a normal completion, after a rollback and after any other
                // exception, so the StartTransaction above has a matching stop.
                undoManager.StopTransaction();
            }
        }

        /// <summary>
        /// Sets the text attributes to the Form
        /// </summary>
        private void SetTextAttributes(DocObject docObject, TsSheetMetalFormData formData)
        {
            // Only the tool description is written; the other three text attributes are passed as
            // empty strings.
            var description = mViewModel.PunchToolInfo.Description;
            SetTextAttributes(docObject, formData, description, string.Empty, string.Empty, string.Empty);
        }

        public void UpdateRendering(Point point)
        {
            // Public so the kernel tasks above can call it; without a section plane it leaves
            // Rendering unchanged.
            if (SectionPlane != null)
            {
                SetRendering(point);
            }
        }

        private void SetRendering(Point point)
        {
            var profile = mViewModel.PunchProfile;
            var graphics = new List<Graphic>();
            // Identity stays in place when the profile has no curves, so Rendering becomes an
            // empty contour graphic.
            var trans = Matrix.Identity;
            var curves = new List<CurveSegment>();
            if (profile.ProfileCurves != null && profile.ProfileCurves.Any())
            {
                // Profile curves are mapped into the section plane frame before the cursor
                // transformation trans is applied to them.
                var mapping = Matrix.CreateMapping(SectionPlane.Frame);
                trans = GetTransformation(point, profile.ProfileReferencePoint, mViewModel.RotationAngle);
                var contourElements = GetContourElements(mapping);
                var op = mViewModel.GetTemplateCreationOption();

                // The open or closed state is read from the first processing contour, so any
                // profile with curves is expected to have at least one processing contour.
                graphics.AddRange(GetContourGraphics(point, op, trans, contourElements, profile.ProcessingContours.First().IsOpen));
                curves = GetBends(mapping, mViewModel.PunchProfile.BendLineDict).ToList();
            }

            if (curves.Any())
            {
                // All bend lines are drawn as one graphic in BendLineStyle, using the same trans
                // as the contours so they move and rotate together.
                var primitives = curves.Select(CurvePrimitive.Create).Cast<Primitive>().ToList();
                var graphic = Graphic.Create(BendLineStyle, primitives, null, trans);
                graphics.Add(graphic);
            }

            Rendering = Graphic.Create(ContourStyle, null, graphics);
        }

        private Dictionary<CurveSegment, TcCurveElement> GetContourElements(Matrix mapping)
        {
            // Keys are mapped copies of each curve and values are the original elements, so the
            // contour graphics can look up the source element of each drawn segment.
            return mViewModel.PunchProfile.ProfileCurves.ToList().ToDictionary(curveSegment => curveSegment.Curve.CreateTransformedCopy(mapping), curveSegment => curveSegment);
        }

        private TsSheetMetalFormData GetFormData(Line cursorRay)
        {
            bool isSketcherFaceModified;
            mSketcherFace = UpdateSketcherFace(cursorRay, mSketcherFace, out isSketcherFaceModified);
            var readoutPoint = GetSnappedPoint(cursorRay);
            TsSheetMetalFormData formData;

            // A null or empty curve list gives a CapMode form data with no contours and zero
            // thickness, so CreateForm always has a value to pass on.
            if (mViewModel.PunchProfile.ProfileCurves != null)
            {
                if (mViewModel.PunchProfile.ProfileCurves.Any())
                {
                    var transformedContours = GetTransformedProfileContours(readoutPoint);

                    // A non-empty ToolId triggers a lookup of stored form parameters; an empty one
                    // uses the selected tool's own data.
                    if (!String.IsNullOrEmpty(mViewModel.PunchToolInfo.ToolId))
                    {
                        TcFormParameters matchingParameters = TcPunch3DFormHelper.GetMatchingFormParameters(mViewModel.PunchToolInfo.ToolId);
                        // The stored parameters are used only when some exist and a FilePath entry
                        // is present; otherwise the code falls back to the selected tool.
                        if (matchingParameters.PropertyParameters.Any() && matchingParameters.HasParameter("FilePath"))
                        {
                            string localizedName = matchingParameters.GetValue("ToolName");
                            // The localized tool name is passed to the helper, while
                            // DatabaseToolName stores the converted value of the same entry.
                            formData = TcPunch3DFormHelper.GetFormData(transformedContours, mSketcherFace, matchingParameters, localizedName, mViewModel.PunchProfile.FormProfile, mViewModel.RotationAngle, readoutPoint, GetPartThickness());
                            formData.DatabaseToolId = matchingParameters.GetValue("ToolId");
                            formData.DatabaseToolName = TcPunchToolsLocalizationHelper.ConvertFromLocalizedString(matchingParameters.GetValue("ToolName"));
                            if (matchingParameters.HasParameter("FilePath"))
                            {
                                formData.TemplateFilePath = matchingParameters.GetValue("FilePath");
                            }

                            string alternativeText;
                            // AlternativeText is set only when the entry exists and is non-empty.
                            if (matchingParameters.TryGetValue("AlternativeText", out alternativeText) && !string.IsNullOrEmpty(alternativeText))
                            {
                                formData.TemplateFilePath = matchingParameters.GetValue("FilePath");
                                formData.AlternativeText = alternativeText;
                            }
                        }
                        else
                        {
                            formData = GetFormingDataForSelectedTool(transformedContours, readoutPoint);
                        }
                    }
                    else
                    {
                        formData = GetFormingDataForSelectedTool(transformedContours, readoutPoint);
                    }

                    // Bend lines are added for both the stored-parameter path and the
                    // selected-tool path, and only when the profile has any.
                    if (mViewModel.PunchProfile.BendLineDict.Any())
                    {
                        var transformedCurves = GetTransformedCurveSegmentsForBends(readoutPoint);
                        formData.SetBendLineDict(transformedCurves);
                    }
                }
                else
                {
                    formData = new TsSheetMetalFormData(TeFormingType.CapMode, new List<TsProfileContour>(), 0, mSketcherFace, default(TeFormingProfile));
                }
            }
            else
            {
                formData = new TsSheetMetalFormData(TeFormingType.CapMode, new List<TsProfileContour>(), 0, mSketcherFace, default(TeFormingProfile));
            }

            return formData;
        }

        private void SetPlacementOptions()
        {
            mViewModel.RotationAngle = 0;
            // The three placement commands are looked up by name and made visible and enabled
            // together.
            var placementOptionsCommand = Command.GetCommand("ProfilePlacementOptionsGroupCommand");
            var orientationLabel = Command.GetCommand("PunchProfileOrientationLabelCmd");
            var orientation = Command.GetCommand("PunchSetOrientationCmd");

            placementOptionsCommand.IsEnabled = true;
            placementOptionsCommand.IsVisible = true;
            orientationLabel.IsVisible = true;
            orientationLabel.IsEnabled = true;
            orientation.IsVisible = true;
            orientation.IsEnabled = true;

            // The orientation field shows the angle just reset, so it displays 0 after each
            // initialization.
            orientation.Text = mViewModel.RotationAngle.ToString();
        }

        private IEnumerable<TsProfileContour> GetTransformedProfileContours(Point point)
        {
            var transformedContours = new List<TsProfileContour>();
            var profile = mViewModel.PunchProfile;
            var contours = new List<TsProfileContour>();
            // A null ProcessingContours list yields an empty result rather than an exception.
            if (profile.ProcessingContours != null)
            {
                contours.AddRange(profile.ProcessingContours);
            }

            if (contours.Any())
            {
                var frame = GetReferenceFrame(point);
                var targetPoint = frame.Origin;
                var mapping = Matrix.CreateMapping(frame);
                // Example: if the mapped reference point is (1,2,0) and the frame origin is
                // (5,5,0), the translation is (4,3,0), which puts the reference point on the
                // origin.
                var referencePointOfOrginal = mapping * profile.ProfileReferencePoint;
                var translation = Matrix.CreateTranslation(targetPoint - referencePointOfOrginal);
                var axis = Line.Create(targetPoint, frame.DirZ);
                var angle = mViewModel.RotationAngle;
                // The rotation axis passes through the target point along the frame's Z direction,
                // so rotating leaves the placed reference point fixed.
                var transformation = Matrix.CreateRotation(axis, angle) * translation;
                foreach (TsProfileContour contour in contours)
                {
                    // Applied as transformation * mapping, so each element is mapped into the
                    // frame first, then translated, then rotated.
                    var transformedElements = contour.GetTramformedCurveElements(transformation * mapping);
                    // The IsOuter and IsOpen flags are carried over unchanged, and only the
                    // geometry is transformed.
                    transformedContours.Add(new TsProfileContour(transformedElements, contour.IsOuter, contour.IsOpen));
                }
            }

            return transformedContours;
        }

        private Dictionary<TcBend, List<CurveSegment>> GetTransformedCurveSegmentsForBends(Point point)
        {
            var frame = GetReferenceFrame(point);
            // Bend curves use the same frame, angle and profile as the contours, so they stay
            // aligned with the placed outline.
            var transformedBendLineSections = GetTransformedCurveSegmentsForBends(frame, mViewModel.RotationAngle, mViewModel.PunchProfile);
            return transformedBendLineSections;
        }

        private Frame GetReferenceFrame(Point point)
        {
            // With no sketcher face the section plane frame at the point is used; otherwise the
            // frame comes from the face.
            return mSketcherFace == null ? GetSectionPlaneFrame(point) : GetSketcherFaceFrame(point, mSketcherFace, 1);
        }

        private void RenderOn2DPlane(Point point, IDatumPlane sketcherPlane, IEnumerable<ITrimmedCurve> cvs)
        {
            Rendering = null;
            // Readouts are updated even when the profile falls outside the plane, and only the
            // preview depends on the bounding-box check.
            SetReadouts2DPlane(point, sketcherPlane);

            if (IsPointInBoundigBox(sketcherPlane, cvs))
            {
                UpdateRendering(point);
            }
            else
            {
                Rendering = null;
            }
        }

        private void RenderOnSketcherFace(Line cursorRay, bool isSketcherFaceModified)
        {
            // With no sketcher face the point stays at its default, and whether to draw is left to
            // GetPointOnPlane.
            var pointOnPlane = new Point();
            if (mSketcherFace != null)
            {
                SectionPlane.TryIntersectLine(cursorRay, out pointOnPlane);
                SetReadouts(pointOnPlane, mSketcherFace, isSketcherFaceModified);
            }

            if (GetPointOnPlane(cursorRay, mSketcherFace).Item2)
            {
                TcKernel.Execute("CreateCurve", new TdCommandTask(
                    () =>
                    {
                        UpdateRendering(pointOnPlane);
                    }));
            }
            else
            {
                Rendering = null;
            }
        }

        private TeFormingProfile GetFormingProfile(TeCutToolType cutToolType, Point point, IEnumerable<TsProfileContour> transformedContours)
        {
            var formingProfile = TeFormingProfile.UNKNOWN;
            // Known punch types map directly to a profile kind; any other type is inferred from
            // the placed curves, and it stays UNKNOWN when there are no contours.
            switch (cutToolType)
            {
                case TeCutToolType.Punch2Point:
                    {
                        formingProfile = TeFormingProfile.RectangularOpening;
                        break;
                    }
                case TeCutToolType.PunchRectangular:
                    {
                        formingProfile = TeFormingProfile.Rectangular;
                        break;
                    }
                case TeCutToolType.PunchCircular:
                    {
                        formingProfile = TeFormingProfile.Circular;
                        break;
                    }
                case TeCutToolType.PunchFlat:
                    {
                        formingProfile = TeFormingProfile.FlatPetal;
                        break;
                    }
                default:
                    {
                        var referenceFrame = GetReferenceFrame(point);
                        if (transformedContours.Any())
                        {
                            var curves = new List<ITrimmedCurve>();
                            foreach (TsProfileContour contour in transformedContours)
                            {
                                curves.AddRange(contour.ContourCurves.Select(cv => cv.Curve).ToList());
                            }
                            formingProfile = TcSpaceClaimUtils.TryGetFormingProfile(curves, referenceFrame);
                        }

                        break;
                    }
            }

            return formingProfile;
        }

        private Tuple<double, double> GetPunchProfileParameters(TeFormingProfile formProfile, TcPunchToolInfo punchToolInfo)
        {
            double punchProfileParameters1 = 0;
            double punchProfileParameters2 = 0;
            // Rectangular shapes use both tool values, circular ones only the first, and any other
            // shape leaves both at zero.
            if (formProfile == TeFormingProfile.Rectangular || formProfile == TeFormingProfile.RectangularOpening)
            {
                punchProfileParameters1 = punchToolInfo.ToolParametersValue1;
                punchProfileParameters2 = punchToolInfo.ToolParametersValue2;
            }
            else if (formProfile == TeFormingProfile.Circular)
            {
                punchProfileParameters1 = punchToolInfo.ToolParametersValue1;
            }

            // Both values are scaled by 0.001; for example, rectangular values 20 and 10 give
            // (0.02, 0.01), and a circular value 20 gives (0.02, 0).
            return new Tuple<double, double>(0.001 * punchProfileParameters1, 0.001 * punchProfileParameters2);
        }

        private TsSheetMetalFormData GetFormingDataForSelectedTool(IEnumerable<TsProfileContour> transformedContours, Point point)
        {
            TeFormingProfile formProfile = GetFormingProfile(mViewModel.PunchToolInfo.ToolType, point, transformedContours);
            // The forming type is left at its default and the thickness at 0, and the cursor point
            // becomes the form's start point.
            var formData = new TsSheetMetalFormData(default(TeFormingType), transformedContours, 0, mSketcherFace, formProfile, mViewModel.RotationAngle)
            {
                StartPoint = point,
                DatabaseToolId = mViewModel.PunchToolInfo.ToolId,
                DatabaseToolName = mViewModel.PunchToolInfo.Description
            };

            Tuple<double, double> punchProfileParameters = GetPunchProfileParameters(formProfile, mViewModel.PunchToolInfo);
            // Item1 becomes the form length and Item2 the width, so a circular profile gets a
            // length and zero width.
            formData.FormLength = punchProfileParameters.Item1;
            formData.FormWidth = punchProfileParameters.Item2;
            return formData;
        }
    }
}
