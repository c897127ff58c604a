/*
 * Previews a loaded 2D template (profile contours and text) under the cursor and, on a left click
 * or Return, writes it into the model. Enabling the tool subscribes to the SelectVlgFileCmd
 * command, so choosing a file resets the rotation and makes the view model read the template data;
 * initialization creates that view model and sets up the placement commands. Mouse move, wheel and
 * readout events intersect the cursor ray with the shared SectionPlane, place the template
 * contours in a reference frame at that point, pick an interaction mode, and hand the drawing work
 * to TcKernel.Execute. CreateForm then imprints contours and notes onto a sketcher face, or builds
 * 2D curves and notes on a datum plane, inside an undo transaction. The mSketcherFace field is
 * refreshed by the event handlers and shared by the drawing and creation paths, and the handlers
 * that read the view model assume OnInitialize has already run.
 */
namespace Valdano.DradaRio.BoostDesign.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using Valdano.DradaRio.AppFW.BaseFramework.Command;
    using Valdano.DradaRio.AppFW.BaseFramework.UndoRedo;
    using Valdano.DradaRio.AppFW.ViewManagement;
    using Valdano.DradaRio.BoostDesign.Resources;
    using Valdano.DradaRio.Common.Infrastructure.Logging;
    using Valdano.DradaRio.CoreComponents.MVVMLib;
    using Valdano.DradaRio.ImportExport.Api.SheetMetal;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
    using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
    using Valdano.DradaRio.SystemFW;
    using Valdano.DradaRio.SystemFW.Helper;

    /// <summary>
    /// This class provides the implementation for 2DTemplate tool.
    /// </summary>
    public class Tc2DTemplateTool : TcLaPuProcessingToolBase
    {
        /// <summary>
        /// The command that activates this tool.
        /// </summary>
        private readonly SpaceClaim.Api.V16.Command mCommand;

        /// <summary>
        /// The sketcher face.
        /// </summary>
        private SpaceClaim.Api.V16.IDesignFace mSketcherFace;

        /// <summary>
        /// The view model.
        /// </summary>
        private Tc2DTemplateToolViewModel mViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Tc2DTemplateTool"/> class.
        /// </summary>
        /// <param name="command">The command.</param>
        public Tc2DTemplateTool(SpaceClaim.Api.V16.Command command)
        {
            // Kept so that OnEnable can mirror the tool's active state in this command's IsChecked
            // flag.
            this.mCommand = command;
        }

        /// <summary>
        /// Gets or sets the view model of this tool.
        /// </summary>
        public override TcBaseViewModel DataContext { get; set; }

        /// <summary>
        /// Gets the processing tool options xml.
        /// </summary>
        public override string OptionsXml
        {
            get
            {
                // The option panel markup is taken from the TwoDTemplateToolOptions resource
                // string.
                return string.Format(BoostDesignCommands.TwoDTemplateToolOptions);
            }
        }

        /// <summary>
        /// Enables this tool.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable] else disable.</param>
        protected override void OnEnable(bool enable)
        {
            // Subscribing on enable and unsubscribing on disable are paired, so switching the tool
            // on and off repeatedly does not leave extra TemplateFileSelected handlers on the
            // shared SelectVlgFileCmd command.
            if (enable)
            {
                SpaceClaim.Api.V16.Command.GetCommand("SelectVlgFileCmd").Executed += this.TemplateFileSelected;
                // RegisterCommandEvent and UnRegisterCommandEvent come from the base class and run
                // on the same enable and disable branches as the file-selection handler.
                this.RegisterCommandEvent();
            }
            else
            {
                SpaceClaim.Api.V16.Command.GetCommand("SelectVlgFileCmd").Executed -= this.TemplateFileSelected;
                this.UnRegisterCommandEvent();
            }

            // The command's checked state follows enable, so its button shows as pressed only
            // while this tool is active; the base implementation is called after that.
            this.mCommand.IsChecked = enable;
            base.OnEnable(enable);
        }

        /// <summary>
        /// Initializes this tool.
        /// </summary>
        protected override void OnInitialize()
        {
            // A new view model is created on each initialization and also published through
            // DataContext, so template data and rotation from an earlier session are not carried
            // over.
            this.mViewModel = new Tc2DTemplateToolViewModel();
            this.DataContext = this.mViewModel;
            this.mViewModel.RotationAngle = 0;
            // Only the union option starts enabled and intersection and complement start disabled;
            // these flags live on the view model, whose GetTemplateCreationOption is later read by
            // SetRendering and Create2DCurves.
            this.mViewModel.EnableUnionOperationOption = true;
            this.mViewModel.EnableIntersectionOperationOption = false;
            this.mViewModel.EnableComplementOperationOption = false;
            this.StatusText = CadViewResources.PunchToolStatusMessage;
            // SetPlacementOptions sets RotationAngle to 0 again and shows the shared orientation
            // commands, and it runs before base.OnInitialize.
            this.SetPlacementOptions();
            base.OnInitialize();
        }

        /// <summary>
        /// Gets called when a readout has been edited. It allows the implementation of a custom behavior.
        /// </summary>
        /// <param name="readout">The Readout.</param>
        /// <param name="field">The field.</param>
        /// <param name="newValue">New Readout value.</param>
        protected override void OnReadoutEdited(SpaceClaim.Api.V16.Readout readout, int field, double newValue)
        {
            // The edited readout value becomes a new cursor point on the current sketcher face;
            // the preview is rebuilt at that point through TcKernel.Execute and the cursor is then
            // moved there, so the preview follows typed values as well as the mouse.
            var cursorPoint = this.GetUpdatedReadoutPosition(readout, newValue, this.mSketcherFace);
            Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.TcKernel.Execute(
                "CreateCurve", new TdCommandTask(() => this.UpdateRendering(cursorPoint)));

            this.EditCursorPosition(cursorPoint, this.Window);
        }

        /// <summary>
        /// Called when key is pressed.
        /// </summary>
        /// <param name="modifiers">The modifiers.</param>
        /// <param name="code">The key code.</param>
        /// <returns>True if handled.</returns>
        protected override bool OnKeyDown(System.Windows.Forms.Keys modifiers, System.Windows.Forms.Keys code)
        {
            // Shift is compared against the modifiers alone, so Shift with Return runs
            // OnShiftKeyDown and does not place the template; the base handler is called
            // afterwards in every case and its result is returned.
            if (modifiers == System.Windows.Forms.Keys.Shift)
            {
                this.OnShiftKeyDown();
            }
            else if (code == System.Windows.Forms.Keys.Return)
            {
                // Return places the template using the interaction context's current cursor ray,
                // the same path a left click takes.
                this.CreateForm(this.InteractionContext.CursorRay);
            }

            return base.OnKeyDown(modifiers, code);
        }

        /// <summary>
        /// Called when the mouse is moved.
        /// </summary>
        /// <param name="cursorPos">The cursor position in the client coordinates.</param>
        /// <param name="cursorRay">The ray along the viewing direction through the
        /// cursor pos in modeling space.</param>
        /// <param name="button">The mouse button.</param>
        /// <returns>
        /// True if handled.
        /// </returns>
        protected override bool OnMouseMove(
            System.Drawing.Point cursorPos,
            SpaceClaim.Api.V16.Geometry.Line cursorRay,
            System.Windows.Forms.MouseButtons button)
        {
            // The old preview is cleared first, so nothing from an earlier position stays drawn
            // when there is no section plane or when neither render branch below applies.
            this.Rendering = null;

            // location in model space to place punch graphic
            if (TcLaPuProcessingToolBase.SectionPlane != null)
            {
                // The sketcher face under the cursor is refreshed, and the out flag records
                // whether it changed; that flag later reaches SetReadouts through
                // RenderOnSketcherFace.
                bool isSkechterFaceModified;
                this.mSketcherFace = this.UpdateSketcherFace(cursorRay, this.mSketcherFace, out isSkechterFaceModified);
                // The working point is where the ray meets the section plane, not the face itself.
                TcLaPuProcessingToolBase.SectionPlane.TryIntersectLine(cursorRay, out var point);
                // Having any template text sets the flag passed to GetInteractionContextMode;
                // SetRendering and CreateForm apply the same rule, so preview, status text and
                // placement are based on the same mode for a given position.
                var isModifierKeyPressed = false;

                List<TcCurveElement> curveElements = new List<TcCurveElement>();
                if (this.mViewModel.TwoDTemplateData.Texts != null)
                {
                    if (this.mViewModel.TwoDTemplateData.Texts.Any())
                    {
                        isModifierKeyPressed = true;
                    }
                }

                // The template contours are placed in the section plane frame at the cursor and
                // flattened into curve elements, which GetInteractionContextMode uses together
                // with the point to choose the mode.
                curveElements.AddRange(
                    this.GetTransformedProfileContours(point, TeToolInteractionContextMode.SectionPlane)
                        .SelectMany(cont => cont.ContourCurves));
                TsToolInteractionContextMode interactionMode = this.GetInteractionContextMode(
                    point, isModifierKeyPressed, true, curveElements);
                // The status text follows the mode computed for this cursor position.
                this.SetStatusText(interactionMode.ToolInteractionContextMode);

                // The drawing runs as a TdCommandTask through TcKernel.Execute; the lambda
                // captures point, interactionMode and curveElements from this move, so each move
                // builds its task from its own values.
                Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.TcKernel.Execute(
                    "Render",
                    new TdCommandTask(() =>
                    {
                        // Plane mode draws on the datum plane the mode returned; SketchFace mode
                        // first adopts the face it found as mSketcherFace, so later wheel, readout
                        // and creation steps use that face. A single mode value can satisfy only
                        // one of the two checks.
                        if (interactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.Plane
                                        && interactionMode.SketcherPlane != null)
                        {
                            this.RenderOn2DPlane(point, interactionMode.SketcherPlane, curveElements);
                        }

                        if (interactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.SketchFace
                            && interactionMode.SketcherFace != null)
                        {
                            this.mSketcherFace = interactionMode.SketcherFace;
                            this.RenderOnSketcherFace(cursorRay, isSkechterFaceModified);
                        }
                    }));
            }

            return base.OnMouseMove(cursorPos, cursorRay, button);
        }

        /// <summary>
        /// Sent when the mouse wheel is used.
        /// </summary>
        /// <param name="cursorPos">The position of the mouse pointer
        /// in the client coordinates system.</param>
        /// <param name="delta">The delta.</param>
        /// <returns>
        /// True if event was handled
        /// </returns>
        protected override bool OnMouseWheel(System.Drawing.Point cursorPos, int delta)
        {
            // The wheel event carries no ray, so the last cursor ray from the interaction context
            // is used.
            var cursorRay = this.InteractionContext.CursorRay;
            // With a section plane, each wheel step derives a new rotation angle from the delta
            // and the current angle, then refreshes the sketcher face and its readouts at the
            // cursor.
            if (TcLaPuProcessingToolBase.SectionPlane != null)
            {
                // Rotation angle
                this.mViewModel.RotationAngle = this.GetUpdatedRotationAngle(delta, this.mViewModel.RotationAngle);

                bool isSketcherFaceModified;
                this.mSketcherFace = this.UpdateSketcherFace(cursorRay, this.mSketcherFace, out isSketcherFaceModified);
                if (this.mSketcherFace != null)
                {
                    // Location in model space
                    TcLaPuProcessingToolBase.SectionPlane.TryIntersectLine(cursorRay, out var point);
                    // Readouts are updated only when a sketcher face exists, because SetReadouts
                    // is given that face.
                    this.SetReadouts(point, this.mSketcherFace, isSketcherFaceModified);
                }
            }

            // With a face, the preview is rebuilt at the returned point only when GetPointOnPlane
            // reports it inside the face boundary; otherwise the preview is removed.
            if (this.mSketcherFace != null)
            {
                var pointOnPlaneDetails = this.GetPointOnPlane(cursorRay);
                if (pointOnPlaneDetails.Item2)
                {
                    Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.TcKernel.Execute(
                        "CreateCurve", new TdCommandTask(() => this.UpdateRendering(pointOnPlaneDetails.Item1)));
                }
                else
                {
                    this.Rendering = null;
                }
            }
            else
            {
                // Without a face, the preview is drawn on the active datum only when
                // IsAddOn2DPlane accepts it for the section plane; the point then comes from that
                // datum's own plane and the contours use EditMode framing.
                var datumPlane = SpaceClaim.Api.V16.Window.ActiveWindow.ActiveContext.ActiveDatum;
                if (datumPlane != null && datumPlane.Master.IsAddOn2DPlane(TcLaPuProcessingToolBase.SectionPlane))
                {
                    // The curve elements come from a deferred SelectMany over the contour list and
                    // are enumerated when RenderOn2DPlane runs inside the task.
                    datumPlane.Shape.GetGeometry<SpaceClaim.Api.V16.Geometry.Plane>().TryIntersectLine(cursorRay, out var point);
                    var curveElements = this.GetTransformedProfileContours(point, TeToolInteractionContextMode.EditMode)
                        .SelectMany(cont => cont.ContourCurves);

                    Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.TcKernel.Execute(
                        "RenderOnPlane",
                        new TdCommandTask(
                            () => this.RenderOn2DPlane(point, datumPlane, curveElements)));
                }
                else
                {
                    this.Rendering = null;
                }
            }

            return base.OnMouseWheel(cursorPos, delta);
        }

        /// <summary>
        /// Handles the mouse down events.
        /// </summary>
        /// <param name="cursorPos">The cursor pos.</param>
        /// <param name="cursorRay">The cursor ray.</param>
        /// <param name="button">The button.</param>
        /// <returns>True if handled.</returns>
        protected override bool OnMouseDown(
            System.Drawing.Point cursorPos,
            SpaceClaim.Api.V16.Geometry.Line cursorRay,
            System.Windows.Forms.MouseButtons button)
        {
            // Only the left button places the template; the base handler is called for every
            // button.
            if (button == System.Windows.Forms.MouseButtons.Left)
            {
                this.CreateForm(cursorRay);
            }

            return base.OnMouseDown(cursorPos, cursorRay, button);
        }

        /// <summary>
        /// Gets called when Template file is selected.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Event arguments
        /// </param>
        private void TemplateFileSelected(object sender, EventArgs e)
        {
            // A newly selected template file resets the rotation to 0 before the view model reads
            // the template data, so the new template first appears unrotated.
            this.mViewModel.RotationAngle = 0;
            this.mViewModel.Read2DTemplateData();
        }

        /// <summary>
        /// Updates the rendering.
        /// </summary>
        /// <param name="point">The point.</param>
        private void UpdateRendering(SpaceClaim.Api.V16.Geometry.Point point)
        {
            // Every preview path ends here; without a section plane nothing is drawn and the
            // current Rendering is left as it is.
            if (TcLaPuProcessingToolBase.SectionPlane != null)
            {
                this.SetRendering(point);
            }
        }

        /// <summary>
        /// Sets the rendering.
        /// </summary>
        /// <param name="point">The point.</param>
        private void SetRendering(SpaceClaim.Api.V16.Geometry.Point point)
        {
            try
            {
                // Builds one composite graphic from the contour curves, mapped into the section
                // plane frame and then moved and rotated to the cursor, followed by the text
                // graphics.
                var graphics = new List<SpaceClaim.Api.V16.Display.Graphic>();
                var curves = new List<SpaceClaim.Api.V16.Geometry.ITrimmedCurve>();

                var templateData = this.mViewModel.TwoDTemplateData;
                // When both Contours and Texts are null, Rendering is not assigned here, so
                // whatever the caller left in place stays.
                if (templateData.Contours != null || templateData.Texts != null)
                {
                    if (templateData.Contours != null && templateData.Contours.Any())
                    {
                        // The transformation moves the template reference point to the cursor
                        // point and applies the view model's rotation angle; it is applied either
                        // inside GetCurveGraphics or to the copied curves before the combined
                        // preview below.
                        var transformation = this.GetTransformation(
                        point,
                        templateData.TemplateReferencePoint,
                        this.mViewModel.RotationAngle);

                        // The contour elements are first mapped from template coordinates into the
                        // section plane frame; the cursor transformation comes after that mapping.
                        curves.AddRange(
                            this.mViewModel.GetTransformedContourElemnts(
                                SpaceClaim.Api.V16.Geometry.Matrix.CreateMapping(
                                    TcLaPuProcessingToolBase.SectionPlane.Frame)));

                        // Same text rule as OnMouseMove, so the mode chosen here matches the one
                        // already shown in the status text.
                        var isOptionKeyPressed = this.mViewModel.TwoDTemplateData.Texts != null
                                                 && this.mViewModel.TwoDTemplateData.Texts.Any();
                        var curveElements = this
                            .GetTransformedProfileContours(point, TeToolInteractionContextMode.SectionPlane)
                            .SelectMany(cont => cont.ContourCurves);

                        var interactionMode = this.GetInteractionContextMode(
                            point, isOptionKeyPressed, true, curveElements);
                        // Only Plane mode with a creation option other than None draws the
                        // combined result with the curves already on the datum plane; every other
                        // case draws the plain transformed contours.
                        if (interactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.Plane)
                        {
                            var templateCreationOption = this.mViewModel.GetTemplateCreationOption();
                            if (templateCreationOption != Te2DTemplateCreationOption.None)
                            {
                                // Each curve is copied with the transformation applied to its
                                // geometry while keeping its original bounds.
                                var transformedCurves
                                    = curves.Select(c => SpaceClaim.Api.V16.Geometry.CurveSegment.Create(c.Geometry.CreateTransformedCopy(transformation), c.Bounds));

                                bool isValid;
                                // GetCuttingGeometryForRendering receives the option, the placed
                                // curves, the datum plane master and whether the first contour is
                                // open, and reports through isValid whether its result can be
                                // drawn normally.
                                var templateRenderingGeometry = Tc2DTemplateCreator.GetCuttingGeometryForRendering(
                                    templateCreationOption,
                                    transformedCurves.ToList(),
                                    interactionMode.SketcherPlane.Master,
                                    templateData.Contours.First().IsOpen,
                                    out isValid);
                                // A valid result draws discarded and invalid parts in the
                                // discarded style and the kept part in the valid style; an invalid
                                // result draws only ValidTemplateGeometry in the non-rendering
                                // style. These curves are already in model space, so the identity
                                // matrix is passed.
                                if (isValid)
                                {
                                    graphics.AddRange(
                                        this.GetCurveGraphics(
                                            TcLaPuProcessingToolBase.DiscardedTemplateContourStyle,
                                            templateRenderingGeometry.DiscardedTemplateGeometry,
                                            SpaceClaim.Api.V16.Geometry.Matrix.Identity));
                                    graphics.AddRange(
                                        this.GetCurveGraphics(
                                            TcLaPuProcessingToolBase.DiscardedTemplateContourStyle,
                                            templateRenderingGeometry.InvalidTemplateGeometry,
                                            SpaceClaim.Api.V16.Geometry.Matrix.Identity));
                                    graphics.AddRange(
                                        this.GetCurveGraphics(
                                            TcLaPuProcessingToolBase.ValidTemplateContourStyle,
                                            templateRenderingGeometry.ValidTemplateGeometry,
                                            SpaceClaim.Api.V16.Geometry.Matrix.Identity));
                                }
                                else
                                {
                                    graphics.AddRange(
                                        this.GetCurveGraphics(
                                            TcLaPuProcessingToolBase.NonRenderingTemplateContourStyle,
                                            templateRenderingGeometry.ValidTemplateGeometry,
                                            SpaceClaim.Api.V16.Geometry.Matrix.Identity));
                                }
                            }
                            else
                            {
                                graphics.AddRange(this.GetCurveGraphics(curves, transformation));
                            }
                        }
                        else
                        {
                            graphics.AddRange(this.GetCurveGraphics(curves, transformation));
                        }
                    }

                    // Text graphics are placed from the untransformed cursor point and the
                    // rotation angle, separately from the contour transformation, so text still
                    // shows for a template that has no contours.
                    if (templateData.Texts != null && templateData.Texts.Any())
                    {
                        var textGraphics = this.GetTextGraphics(point, this.mViewModel.RotationAngle, templateData.Texts);
                        graphics.AddRange(textGraphics);
                    }

                    // All collected parts are wrapped in one parent graphic using ContourStyle,
                    // which replaces the previous preview.
                    this.Rendering = SpaceClaim.Api.V16.Display.Graphic.Create(
                                    TcLaPuProcessingToolBase.ContourStyle, null, graphics);
                }
            }
            catch (AccessViolationException ex)
            {
                // If the geometry calls raise an AccessViolationException, the preview is dropped
                // and the exception is logged; other exception types are not caught here.
                this.Rendering = null;
                TcLogger.LogMessage(ex);
            }
        }

        /// <summary>
        /// Gets the point on plane.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <returns>Tuple containing the point and whether it lies within the boundary of the sketcher face.</returns>
        private Tuple<SpaceClaim.Api.V16.Geometry.Point, bool> GetPointOnPlane(SpaceClaim.Api.V16.Geometry.Line line)
        {
            // Origin is the fallback when neither the section plane nor a planar sketcher face
            // gives an intersection.
            var point = SpaceClaim.Api.V16.Geometry.Point.Origin;
            if (TcLaPuProcessingToolBase.SectionPlane != null)
            {
                // The section plane takes precedence, and the face plane is used only when the
                // section plane is missing.
                TcLaPuProcessingToolBase.SectionPlane.TryIntersectLine(line, out point);
            }
            else
            {
                if (this.mSketcherFace.Shape.Geometry is SpaceClaim.Api.V16.Geometry.Plane plane)
                {
                    plane.TryIntersectLine(line, out point);
                }
            }

            var isCursorWithinBoundaryOfFace = false;

            // location in model space
            var cursorPoint = point;
            if (this.mSketcherFace != null)
            {
                // The point is projected onto the face's plane, but the projection replaces the
                // cursor point only when ComponentPlacement is the identity; otherwise the
                // unprojected intersection is returned.
                var planePoint = this.mSketcherFace.Shape.GetGeometry<SpaceClaim.Api.V16.Geometry.Plane>().ProjectPoint(point);
                if (TcLaPuProcessingToolBase.ComponentPlacement.IsIdentity)
                {
                    cursorPoint = planePoint.Point;
                }

                // The boundary test runs only with a section plane, so without one Item2 is always
                // false.
                if (TcLaPuProcessingToolBase.SectionPlane != null)
                {
                    isCursorWithinBoundaryOfFace = TcLaPuProcessingToolBase.IsCursorPositionWithinBoundaryOfFace(this.mSketcherFace, cursorPoint);
                }
            }

            // Item1 is the point to draw at and Item2 tells whether it lies inside the face
            // boundary; OnMouseWheel draws only when Item2 is true.
            return new Tuple<SpaceClaim.Api.V16.Geometry.Point, bool>(cursorPoint, isCursorWithinBoundaryOfFace);
        }

        /// <summary>
        /// Gets the transformed profile contours.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="interactionMode">The interaction mode.</param>
        /// <returns>List of transformed profile contours.</returns>
        private IEnumerable<TsProfileContour> GetTransformedProfileContours(
            SpaceClaim.Api.V16.Geometry.Point point,
            TeToolInteractionContextMode interactionMode)
        {
            var templateProfileContours = new List<TsProfileContour>();
            // Contours is materialized once so that the Any check and the loop read the same
            // items; with no contours an empty list is returned.
            var profileContours = this.mViewModel.TwoDTemplateData.Contours.ToList();

            if (profileContours.Any())
            {
                // The frame depends on the mode: a frame on the sketcher face in SketchFace mode
                // when a face is set, otherwise a section plane frame at the point.
                var referenceFrame = this.GetReferenceFrame(point, interactionMode);

                var referenceFrameMapping = SpaceClaim.Api.V16.Geometry.Matrix.CreateMapping(referenceFrame);

                var origin = referenceFrame.Origin;

                // Move profile contours according to the reference point
                var templateReferencePoint = referenceFrameMapping * this.mViewModel.TwoDTemplateData.TemplateReferencePoint;
                // The reference point, mapped into the frame, is translated onto the frame origin.
                // For example, with the origin at (10, 5, 0) and the mapped reference point at
                // (12, 5, 0), the translation is (-2, 0, 0), which puts the reference point on the
                // origin.
                SpaceClaim.Api.V16.Geometry.Matrix translateMatrix = SpaceClaim.Api.V16.Geometry.
                                                   Matrix.CreateTranslation(origin - templateReferencePoint);

                // Rotation is about the frame's Z axis through its origin, so the wheel turns the
                // template around its placed reference point.
                var axis = SpaceClaim.Api.V16.Geometry.Line.Create(origin, referenceFrame.DirZ);
                var angle = this.mViewModel.RotationAngle;
                // Matrices act on points from right to left, so each curve is first mapped into
                // the frame, then translated, then rotated. With an angle of 0 the rotation is the
                // identity and only the translation moves the template.
                var transformation = SpaceClaim.Api.V16.Geometry.Matrix.CreateRotation(axis, angle) * translateMatrix;

                foreach (var profileContour in profileContours)
                {
                    var curveSegments = profileContour.GetTramformedCurveElements(transformation * referenceFrameMapping);
                    // IsOuter and IsOpen are copied unchanged, so later creation keeps each
                    // contour's role.
                    templateProfileContours.Add(
                        new TsProfileContour(curveSegments, profileContour.IsOuter, profileContour.IsOpen));
                }
            }

            return templateProfileContours;
        }

        /// <summary>
        /// Gets the reference frame.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="interactionMode">The interaction mode.</param>
        /// <returns>The reference frame.</returns>
        private SpaceClaim.Api.V16.Geometry.Frame GetReferenceFrame(SpaceClaim.Api.V16.Geometry.Point point, TeToolInteractionContextMode interactionMode)
        {
            // This starts as the section plane frame but is overwritten on both branches, so the
            // result always comes from GetSketcherFaceFrame or GetSectionPlaneFrame.
            var sectionPlaneFrame = TcLaPuProcessingToolBase.SectionPlane.Frame;
            var sketcherPlaneReferenceFrame = sectionPlaneFrame;
            // The face frame is used only in SketchFace mode with a current face; all other modes,
            // Plane and EditMode included, use the section plane frame at the point.
            if (this.mSketcherFace != null
                && (interactionMode == TeToolInteractionContextMode.SketchFace))
            {
                sketcherPlaneReferenceFrame = this.GetSketcherFaceFrame(point, this.mSketcherFace, SketcherPlaneOption.PlaneNormalDirection);
            }
            else
            {
                sketcherPlaneReferenceFrame = this.GetSectionPlaneFrame(point);
            }

            return sketcherPlaneReferenceFrame;
        }

        /// <summary>
        /// Renders the on 2 d plane.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="sketcherPlane">The sketcher plane.</param>
        /// <param name="curveElements">The curve elements.</param>
        private void RenderOn2DPlane(
            SpaceClaim.Api.V16.Geometry.Point point,
            SpaceClaim.Api.V16.IDatumPlane sketcherPlane,
            IEnumerable<TcCurveElement> curveElements)
        {
            // The preview is cleared before the readouts update, so it disappears when the cursor
            // leaves the area checked below.
            this.Rendering = null;
            this.SetReadouts2DPlane(point, sketcherPlane);

            // create profile if moved cursor is near existing profile
            if (this.IsPointWithinBoundingBox(point, sketcherPlane, curveElements.Select(cv => cv.Curve)))
            {
                // location in model space
                this.UpdateRendering(point);
            }
            else
            {
                this.Rendering = null;
            }
        }

        /// <summary>
        /// Determines whether [is point within bounding box] [the specified point].
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="sketcherPlane">The sketcher plane.</param>
        /// <param name="curveElements">The curve elements.</param>
        /// <returns>True if point is present within bounding box.</returns>
        private bool IsPointWithinBoundingBox(
            SpaceClaim.Api.V16.Geometry.Point point,
            SpaceClaim.Api.V16.IDatumPlane sketcherPlane,
            IEnumerable<SpaceClaim.Api.V16.Geometry.ITrimmedCurve> curveElements)
        {
            // When there are curves, IsPointInBoundigBox decides the result from the plane and the
            // curves.
            if (curveElements.Any())
            {
                return this.IsPointInBoundigBox(sketcherPlane, curveElements);
            }

            // A template without curves but with texts is tested against the union of the bounding
            // boxes of the curves already on the datum plane, built up from an empty Box with the
            // | operator.
            if (this.mViewModel.TwoDTemplateData.Texts.Any())
            {
                var boundingBox = new SpaceClaim.Api.V16.Geometry.Box();
                boundingBox = sketcherPlane.Curves.Aggregate(
                        boundingBox,
                        (current, designCurve) =>
                        current
                        | designCurve.Shape.GetBoundingBox(SpaceClaim.Api.V16.Geometry.Matrix.Identity));

                return boundingBox.ContainsPoint(point);
            }

            // With no curves and no texts, the point is accepted.
            return true;
        }

        /// <summary>
        /// Renders the on sketcher face.
        /// </summary>
        /// <param name="cursorRay">The cursor ray.</param>
        /// <param name="isSketcherFaceModified">if sketcher face modified.</param>
        private void RenderOnSketcherFace(SpaceClaim.Api.V16.Geometry.Line cursorRay, bool isSketcherFaceModified)
        {
            var point = new SpaceClaim.Api.V16.Geometry.Point();
            // Set readouts
            if (this.mSketcherFace != null)
            {
                // Readouts and preview use the section plane intersection, even though the target
                // is the sketcher face.
                TcLaPuProcessingToolBase.SectionPlane.TryIntersectLine(cursorRay, out point);
                this.SetReadouts(point, this.mSketcherFace, isSketcherFaceModified);

                // The preview is rebuilt in a further TcKernel.Execute task; when called from
                // OnMouseMove, this task is created from inside the render task.
                Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.TcKernel.Execute(
                        "CreateCurve", new TdCommandTask(() => this.UpdateRendering(point)));
            }
            else
            {
                this.Rendering = null;
            }
        }

        /// <summary>
        /// Creates the form using created curves.
        /// </summary>
        /// <param name="cursorRay">The cursor ray.</param>
        private void CreateForm(SpaceClaim.Api.V16.Geometry.Line cursorRay)
        {
            if (TcLaPuProcessingToolBase.SectionPlane == null)
            {
                return;
            }

            // The undo manager comes from the component registry; StopTransaction runs after the
            // try block both on success and after a TcGeometryException, while other exceptions
            // leave the method before it.
            var spaceClaimUndoManager = Valdano.DradaRio.SystemFW.TcComponentRegistry.Instance.GetRegisteredComponent<TiSpaceClaimUndoManager>();
            try
            {
                var templateData = this.mViewModel.TwoDTemplateData;

                bool isSketcherFaceModified;
                // The face and the interaction mode are computed again from the clicked ray, with
                // the same inputs as OnMouseMove, rather than reused from the last preview.
                this.mSketcherFace = this.UpdateSketcherFace(cursorRay, this.mSketcherFace, out isSketcherFaceModified);
                // Everything placed here is derived from the cursor ray's intersection with the
                // section plane, so this method returns early when SectionPlane is not set.
                TcLaPuProcessingToolBase.SectionPlane.TryIntersectLine(cursorRay, out var point);
                var isModifierKeyPressed = false;

                List<TcCurveElement> curveElements = new List<TcCurveElement>();
                if (this.mViewModel.TwoDTemplateData.Texts != null)
                {
                    if (this.mViewModel.TwoDTemplateData.Texts.Any())
                    {
                        isModifierKeyPressed = true;
                    }
                }

                curveElements.AddRange(
                    this.GetTransformedProfileContours(point, TeToolInteractionContextMode.SectionPlane)
                        .SelectMany(cont => cont.ContourCurves));
                TsToolInteractionContextMode inteactionMode = this.GetInteractionContextMode(
                    point,
                    isModifierKeyPressed,
                    true,
                    curveElements);

                // The transaction starts only after the mode is known, and the model edits run
                // inside a write block task named CreateCurve.
                spaceClaimUndoManager.StartTransaction();
                SpaceClaim.Api.V16.WriteBlock.ExecuteTask(
                    "CreateCurve", new SpaceClaim.Api.V16.Task(() =>
                        {
                            // SketchFace mode writes onto the face: notes come first when there
                            // are texts, then the contours, placed in the face frame at the
                            // snapped point, are imprinted by TcFormFactory.ImprintProfile.
                            if (inteactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.SketchFace)
                            {
                                if (
                                    templateData.Texts != null &&
                                    templateData.Texts.Any())
                                {
                                    this.CreateNotes(cursorRay);
                                }

                                // Snapping happens only here; the preview used the unsnapped
                                // intersection.
                                var snappedPoint = this.GetSnappedPoint(cursorRay);
                                var transformedProfileContours = this.GetTransformedProfileContours(
                                    snappedPoint,
                                    TeToolInteractionContextMode.SketchFace);
                                if (transformedProfileContours.Any())
                                {
                                    TcFormFactory.ImprintProfile(
                                        inteactionMode.SketcherFace,
                                        transformedProfileContours);
                                }
                            }
                            else if (
                                     inteactionMode.ToolInteractionContextMode == TeToolInteractionContextMode.Plane &&
                                     inteactionMode.SketcherPlane != null)
                            {
                                // Plane mode builds the contours and notes on the datum plane
                                // through Create2DCurves.
                                this.Create2DCurves(cursorRay, inteactionMode);
                            }
                        }));
            }
            catch (TcGeometryException geex)
            {
                // A geometry failure rolls back the open transaction and reports the exception as
                // a status message.
                spaceClaimUndoManager.RollbackTransaction();
                TcMessageUtility.ReportStatus(geex);
            }

            spaceClaimUndoManager.StopTransaction();
        }

        /// <summary>
        /// Creates the notes.
        /// </summary>
        /// <param name="cursorRay">The cursor ray.</param>
        private void CreateNotes(SpaceClaim.Api.V16.Geometry.Line cursorRay)
        {
            // The part that owns the face is reached through two Parent steps, and notes go on
            // that part's datum plane named AnnotationPlane.
            SpaceClaim.Api.V16.IPart parentPart = this.mSketcherFace.Parent.Parent;

            var isNewAnnotationPlane = false;
            var annotationPlane = parentPart.DatumPlanes.FirstOrDefault(dp => dp.Master.Name.Equals("AnnotationPlane"));

            // When no AnnotationPlane exists, a temporary one is created through the section plane
            // origin with its normal along the face normal, flipped when the face shape is
            // reversed, and it is deleted again after the notes are made.
            if (annotationPlane == null)
            {
                var plane = this.mSketcherFace.Shape.GetGeometry<SpaceClaim.Api.V16.Geometry.Plane>();
                var direction = this.mSketcherFace.Shape.IsReversed ? -plane.Frame.DirZ : plane.Frame.DirZ;
                annotationPlane = SpaceClaim.Api.V16.DatumPlane.Create(
                    this.mSketcherFace.Parent.Parent,
                    "AnnotationPlane",
                    SpaceClaim.Api.V16.Geometry.Plane.Create(
                        SpaceClaim.Api.V16.Geometry.Frame.Create(TcLaPuProcessingToolBase.SectionPlane.Frame.Origin, direction)));
                isNewAnnotationPlane = true;
            }

            // Notes are anchored at the readout target point from the cursor ray and rotated by
            // the current template angle; the last argument here is true, while Create2DCurves
            // passes false.
            SpaceClaim.Api.V16.Geometry.Point readpoint = this.GetReadoutTargetPoint(cursorRay);

            var vlgData = this.mViewModel.TwoDTemplateData;

            foreach (var note in TcSpaceClaimNoteUtils.CreateNotes(
                           readpoint, annotationPlane, vlgData.Texts, this.mViewModel.RotationAngle, true))
            {
                // Only notes that were not deleted and carry text get the Iso font style and a
                // TFormTemplateText attribute holding their text.
                if (!note.IsDeleted &&
                    !string.IsNullOrEmpty(note.Text))
                {
                    note.SetTextAttribute("FontStyle", "Iso");
                    note.SetTextAttribute("TFormTemplateText", note.Text);
                }
            }

            if (isNewAnnotationPlane)
            {
                annotationPlane.Delete();
            }
        }

        /// <summary>
        /// Create 2D curves.
        /// </summary>
        /// <param name="cursorRay">The cursor ray.</param>
        /// <param name="inteactionMode">The interaction mode.</param>
        private void Create2DCurves(SpaceClaim.Api.V16.Geometry.Line cursorRay, TsToolInteractionContextMode inteactionMode)
        {
            // Contours are placed at the readout target point in the frame chosen by the mode, and
            // their trimmed curves are collected for the bounding box check.
            var readoutTargetPoint = this.GetReadoutTargetPoint(cursorRay);

            var transformedProfileContours = this.GetTransformedProfileContours(
                        readoutTargetPoint,
                        inteactionMode.ToolInteractionContextMode).ToList();

            var curves = new List<SpaceClaim.Api.V16.Geometry.ITrimmedCurve>();
            foreach (var contour in transformedProfileContours)
            {
                curves.AddRange(
                    contour.ContourCurves.Select(cv => cv.Curve));
            }

            // The snapped point drives the bounding box check and note placement, while the
            // contours stay at the unsnapped readout point.
            var point = this.GetSnappedPoint(readoutTargetPoint);
            if (this.IsPointWithinBoundingBox(point, inteactionMode.SketcherPlane, curves))
            {
                if (transformedProfileContours.Any())
                {
                    // Readouts are reset when the datum plane has no curves yet, before the
                    // template is added to it.
                    if (!inteactionMode.SketcherPlane.Curves.Any())
                    {
                        this.ResetReadouts();
                    }

                    // Creation uses the view model's creation option and takes open or closed from
                    // the first contour, the same inputs SetRendering uses for its preview.
                    Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Tc2DTemplateCreator.Create2DTemplate(
                        this.mViewModel.GetTemplateCreationOption(),
                        transformedProfileContours,
                        inteactionMode.SketcherPlane,
                        this.mViewModel.TwoDTemplateData.Contours.First().IsOpen);
                }

                // Here notes go directly on the sketcher datum plane with false as the last
                // argument, unlike CreateNotes, which uses an annotation plane.
                if (this.mViewModel.TwoDTemplateData.Texts != null)
                {
                    if (this.mViewModel.TwoDTemplateData.Texts.Any())
                    {
                        foreach (var note in Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.TcSpaceClaimNoteUtils.CreateNotes(
                            point,
                            inteactionMode.SketcherPlane,
                            this.mViewModel.TwoDTemplateData.Texts,
                            this.mViewModel.RotationAngle,
                            false))
                        {
                            if (!note.IsDeleted &&
                                !string.IsNullOrEmpty(note.Text))
                            {
                                note.SetTextAttribute("FontStyle", "Iso");
                                note.SetTextAttribute("TFormTemplateText", note.Text);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the placement options.
        /// </summary>
        private void SetPlacementOptions()
        {
            // Rotation starts at 0, and the orientation command's text is set from it below, so
            // that command shows 0 each time the tool initializes.
            this.mViewModel.RotationAngle = 0;

            // These are the shared punch placement commands; making all three visible and enabled
            // exposes the orientation controls while this tool runs.
            var placementOptionGroupCommand = SpaceClaim.Api.V16.Command.GetCommand("PunchPlacementOptionsGroupCommand");
            var profileOrientationLabelCommand = SpaceClaim.Api.V16.Command.GetCommand("PunchProfileOrientationLabelCmd");
            var setOrientationCommand = SpaceClaim.Api.V16.Command.GetCommand("PunchSetOrientationCmd");

            placementOptionGroupCommand.IsEnabled = true;
            placementOptionGroupCommand.IsVisible = true;

            profileOrientationLabelCommand.IsVisible = true;
            profileOrientationLabelCommand.IsEnabled = true;

            setOrientationCommand.IsVisible = true;
            setOrientationCommand.IsEnabled = true;
            setOrientationCommand.Text = this.mViewModel.RotationAngle.ToString();
        }
    }
}
