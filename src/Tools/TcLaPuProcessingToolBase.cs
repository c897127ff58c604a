/*
 * Shared base for interactive tools that place profiles on the active section plane. It intersects
 * the cursor ray with that plane, works out whether the user is working on a CAD face or a datum
 * plane, shows X/Y length readouts measured from a reference point, snaps to points on the
 * preselected curve, and builds display graphics for contours, bends and texts. The readout
 * members share state: the two readouts, a counter that skips readout refreshes after a typed
 * value, and a start point that is set by OnShiftKeyDown and cleared when the new-sketch-plane
 * command executes. RegisterCommandEvent and UnRegisterCommandEvent must be called in pairs around
 * the tool's active period.
 */
namespace Valdano.DradaRio.BoostDesign.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    using SpaceClaim.Api.V16;
    using SpaceClaim.Api.V16.Display;
    using SpaceClaim.Api.V16.Geometry;

    using Valdano.DradaRio.AppFW.BaseFramework;
    using Valdano.DradaRio.AppFW.MVVM.ViewModel;
    using Valdano.DradaRio.AppFW.ViewManagement;
    using Valdano.DradaRio.BoostDesign.Resources;
    using Valdano.DradaRio.CoreComponents.Interface.DataScope;
    using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
    using Valdano.DradaRio.CoreComponents.MVVMLib;
    using Valdano.DradaRio.ImportExport.Api;
    using Valdano.DradaRio.ImportExport.Api.SheetMetal;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
    using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
    using Valdano.DradaRio.SystemFW;

    using Application = SpaceClaim.Api.V16.Application;
    using Point = SpaceClaim.Api.V16.Geometry.Point;

    public abstract class TcLaPuProcessingToolBase : Tool
    {
        /// <summary>
        /// Readout measuring along the sketch frame's X axis. It is created lazily by SetReadouts
        /// or SetReadouts2DPlane, and DeleteReadouts sets it back to null.
        /// </summary>
        private Readout mReadoutX;

        /// <summary>
        /// Readout measuring along the sketch frame's Y axis. While it is alive and has a target
        /// point, GetReadoutTargetPoint returns that target instead of the cursor intersection.
        /// </summary>
        private Readout mReadoutY;

        /// <summary>
        /// Number of upcoming SetReadouts/SetReadouts2DPlane calls that must leave the readouts
        /// untouched. GetUpdatedReadoutPosition sets it to 2, and each of those calls decrements
        /// it, whether it updated anything or not.
        /// </summary>
        private int mCounter;

        /// <summary>
        /// Readout origin chosen with Shift over a preselected curve. When it is null, the origin
        /// is derived from the face edges or from the datum plane curves. OnNewSketchPlaneSelected
        /// and ResetReadouts clear it.
        /// </summary>
        private Point? mReadoutStartPoint;

        /// <summary>
        /// Command whose Executing event clears the readout start point. Every constructor assigns
        /// it, so it is never null once the object is built.
        /// </summary>
        private readonly Command mNewSketchPlaneCmd;

        /// <summary>
        /// View model of the concrete tool. Each subclass supplies the storage.
        /// </summary>
        public abstract TcBaseViewModel DataContext { get; set; }

        protected TcLaPuProcessingToolBase()
            : base(default(InteractionMode))
        {
            mNewSketchPlaneCmd = Command.GetCommand("SelectNewSketchPlane");
        }

        protected TcLaPuProcessingToolBase(InteractionMode mode1, InteractionMode mode2)
            : base(mode1, mode2)
        {
            mNewSketchPlaneCmd = Command.GetCommand("SelectNewSketchPlane");
        }

        protected TcLaPuProcessingToolBase(InteractionMode mode)
            : base(mode)
        {
            mNewSketchPlaneCmd = Command.GetCommand("SelectNewSketchPlane");
        }

        /// <summary>
        /// Subscribes with +=, so calling this twice without an unregister makes
        /// OnNewSketchPlaneSelected run twice per execution.
        /// </summary>
        protected void RegisterCommandEvent()
        {
            mNewSketchPlaneCmd.Executing += OnNewSketchPlaneSelected;
        }

        protected void UnRegisterCommandEvent()
        {
            mNewSketchPlaneCmd.Executing -= OnNewSketchPlaneSelected;
        }

        /// <summary>
        /// Re-reads the active window's section plane on every access; nothing is cached. It yields
        /// null when reading the plane throws OperationCanceledException. GetTextGraphics,
        /// GetTransformation, GetSectionPlaneFrame and GetUpdatedReadoutPosition dereference it
        /// without a check, so they expect a section plane to exist.
        /// </summary>
        protected internal static Plane SectionPlane
        {
            get
            {
                try
                {
                    return Window.ActiveWindow.SceneContext.SectionPlane;
                }
                catch (OperationCanceledException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Always the identity matrix, so every transform by ComponentPlacement in this class
        /// leaves points and geometry where they were, and its Inverse is identity too.
        /// </summary>
        protected internal static Matrix ComponentPlacement => Matrix.Identity;

        /// <summary>
        /// Falls back to a frame built from default(Frame) when there is no section plane, so
        /// callers get a value instead of null.
        /// </summary>
        protected internal static TcAffineFrame SectionPlaneFrame => SectionPlane != null ? new TcAffineFrame(SectionPlane.Frame) : new TcAffineFrame(default(Frame));

        /// <summary>
        /// Two-stage test. First comes a cheap axis-aligned box check that is inclusive on all six
        /// bounds. Only if that passes are the exact face geometries tested. For example, with box
        /// min (0,0,0) and max (10,5,0), the cursor (3,2,0) reaches the second stage, while
        /// (11,2,0) returns false at once. The second stage reads SectionPlane, so it expects one
        /// to exist.
        /// </summary>
        protected internal static bool IsCursorPositionWithinBoundaryOfFace(IDesignFace sketcherFace, Point cursorPosition)
        {
            var componentBoundingBox = sketcherFace.Shape.GetBoundingBox(ComponentPlacement, true);
            var minBoundPoint = componentBoundingBox.MinCorner;
            var maxBoundPoint = componentBoundingBox.MaxCorner;
            var isCursorPointWithInBoundingBox = cursorPosition.X >= minBoundPoint.X && cursorPosition.Y >= minBoundPoint.Y && cursorPosition.Z >= minBoundPoint.Z && cursorPosition.X <= maxBoundPoint.X && cursorPosition.Y <= maxBoundPoint.Y && cursorPosition.Z <= maxBoundPoint.Z;
            if (isCursorPointWithInBoundingBox)
            {
                // Tests every face of the parent body that lies on the section plane, not only
                // sketcherFace. The cursor counts as inside if any coplanar sibling face contains
                // it.
                isCursorPointWithInBoundingBox = sketcherFace.Parent.Faces.Select(f => f.Shape.Geometry.CreateTransformedCopy(ComponentPlacement)).Where(face => SectionPlane.IsCoincident(face)).Any(f => f.ContainsPoint(cursorPosition));
                return isCursorPointWithInBoundingBox;
            }

            return isCursorPointWithInBoundingBox;
        }

        /// <summary>
        /// Prefers the thickness committed for the current data session's scope. When there is no
        /// session, or that value is zero within tolerance, it falls back to the sheet-metal
        /// thickness of the active component's template.
        /// </summary>
        protected internal double GetPartThickness()
        {
            double thickness = 0.0;
            var dataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
            if (dataSessionManager.CurrentDataSession != null)
            {
                var dataScope = dataSessionManager.CurrentDataSession.DataScope;
                thickness = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommitedMaterialInfoProvider>().GetAssignedThickenss(dataScope);
            }

            // Zero means no committed thickness was found, because the initial 0.0 survives when
            // there is no session.
            if (TcAccuracy.EqualLengths(thickness, 0.0))
            {
                thickness = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent().Template.SheetMetal.Thickness;
            }

            return thickness;
        }

        /// <summary>
        /// Returns Point.Origin when there is no section plane. Otherwise it returns the ray's
        /// intersection with the plane, unless a live Y readout already has a target point; in that
        /// case the target overrides the cursor, so a typed readout value keeps its position.
        /// </summary>
        protected internal Point GetReadoutTargetPoint(Line cursorRay)
        {
            Point readoutTargetPoint = Point.Origin;
            if (SectionPlane != null)
            {
                SectionPlane.TryIntersectLine(cursorRay, out readoutTargetPoint);
                if (mReadoutY != null && !mReadoutY.IsDeleted)
                {
                    if (mReadoutY.TargetPoint.HasValue)
                    {
                        readoutTargetPoint = mReadoutY.TargetPoint.Value;
                    }
                }
            }

            return readoutTargetPoint;
        }

        /// <summary>
        /// Turns a value typed into a readout into a new target point. It moves the readout's
        /// current target along the display plane's X or Y axis by the difference between the new
        /// value and the shown value. The result is Point.Origin when the mode is neither face nor
        /// plane, or when the readout is neither of this tool's two.
        /// </summary>
        protected internal Point GetUpdatedReadoutPosition(Readout readoutToEdit, double newValue, IDesignFace sketcherFace)
        {
            Point fillUpTargetPoint = Point.Origin;
            // Uses the cursor ray's hit on the section plane only to decide which face or plane is
            // under the cursor.
            SectionPlane.TryIntersectLine(InteractionContext.CursorRay, out Point cursorPoint);
            var interactionContextMode = GetInteractionContextMode(cursorPoint, false, false, new List<TcCurveElement>());
            Plane planeOnDisplay = null;
            if (interactionContextMode.ToolInteractionContextMode == TeToolInteractionContextMode.CadFace)
            {
                // A face passed in by the caller wins over the face detected under the cursor.
                planeOnDisplay = sketcherFace != null ? sketcherFace.Shape.GetGeometry<Plane>() : interactionContextMode.SketcherFace.Shape.GetGeometry<Plane>();
            }
            else if (interactionContextMode.ToolInteractionContextMode == TeToolInteractionContextMode.CadPlane || interactionContextMode.ToolInteractionContextMode == TeToolInteractionContextMode.DesignPlane)
            {
                planeOnDisplay = interactionContextMode.SketcherPlane.Shape.Geometry;
            }

            if (planeOnDisplay != null)
            {
                var planeOnDisplayFrame = planeOnDisplay.Frame;
                // Keeps the sign of the current reading, so typing a magnitude leaves the target
                // on the same side of the origin.
                if (readoutToEdit.Value < 0)
                {
                    newValue = -newValue;
                }

                if (readoutToEdit.Equals(mReadoutX))
                {
                    // For example, a shown X value of -4 with 10 typed becomes -10, so the change
                    // is (4 - 10) = -6 along DirX. The target moves 6 units toward -DirX, and the
                    // readout then reads -10.
                    var changedValue = (-mReadoutX.Value.Value + newValue) * planeOnDisplayFrame.DirX.UnitVector;
                    fillUpTargetPoint = mReadoutX.TargetPoint.Value + changedValue;
                }
                else if (readoutToEdit.Equals(mReadoutY))
                {
                    var changedValue = (-mReadoutY.Value.Value + newValue) * planeOnDisplayFrame.DirY.UnitVector;
                    fillUpTargetPoint = mReadoutY.TargetPoint.Value + changedValue;
                }

                // Protects the computed target: the next two SetReadouts calls only count down and
                // do not move the readouts back to the cursor.
                mCounter = 2;
            }

            return fillUpTargetPoint;
        }

        /// <summary>
        /// Does nothing but decrement the counter while it is above zero or when no face is given.
        /// Otherwise it places both readouts from one origin along the face plane's X and Y axes,
        /// and sets both targets to point.
        /// </summary>
        protected internal void SetReadouts(Point point, IDesignFace sketcherFace, bool isSketcherFaceModified, Point? referencePoint = null)
        {
            if (sketcherFace != null && mCounter == 0)
            {
                var origin1 = Point.Origin;
                // Keeps only edges shared with another face.
                var edges = sketcherFace.Edges.Where(designEdge => designEdge.Faces.Count > 1).ToList();
                // With exactly one shared edge, the origin is that edge's circle center, or its
                // start point if it is not a circle. In this case any Shift-chosen start point is
                // ignored.
                if (edges.Count == 1)
                {
                    var circle = edges.First().Shape.GetGeometry<Circle>();
                    origin1 = circle != null ? circle.Axis.Origin : edges.First().Shape.StartPoint;
                }
                else
                {
                    origin1 = mReadoutStartPoint ?? TcFoilRemovalHelper.GetReferencePointForReadout(edges, sketcherFace);
                }

                origin1 = ComponentPlacement * origin1;
                // Readouts are created once and reused. They are rebuilt only when the caller
                // reports a different sketcher face, so the axes follow the new face plane.
                if (mReadoutX == null)
                {
                    mReadoutX = CreateLengthReadout(origin1, sketcherFace.Shape.GetGeometry<Plane>().Frame.DirX);
                }
                else if (isSketcherFaceModified)
                {
                    mReadoutX.Delete();
                    mReadoutX = CreateLengthReadout(origin1, sketcherFace.Shape.GetGeometry<Plane>().Frame.DirX);
                }

                mReadoutX.TargetPoint = point;
                mReadoutX.UseLeader = false;
                if (mReadoutY == null)
                {
                    mReadoutY = CreateLengthReadout(origin1, sketcherFace.Shape.GetGeometry<Plane>().Frame.DirY);
                }
                else if (isSketcherFaceModified)
                {
                    mReadoutY.Delete();
                    mReadoutY = CreateLengthReadout(origin1, sketcherFace.Shape.GetGeometry<Plane>().Frame.DirY);
                }

                mReadoutY.TargetPoint = point;
                mReadoutY.UseLeader = false;
            }

            // The decrement happens even on calls that were skipped. With the counter at 2, the
            // first call sees 2 and skips (leaving 1), the second sees 1 and skips (leaving 0),
            // and the third updates the readouts.
            if (mCounter > 0)
            {
                mCounter--;
            }
        }

        /// <summary>
        /// Datum-plane version of SetReadouts with the same counter rule. The origin comes from the
        /// Shift-chosen point or from the plane's curves and frame. Existing readouts are reused as
        /// they are and are never recreated here, so their directions stay those they were built
        /// with until DeleteReadouts runs.
        /// </summary>
        protected internal void SetReadouts2DPlane(Point point, IDatumPlane plane, Point? referencePoint = null)
        {
            if (plane != null && mCounter == 0)
            {
                var origin1 = mReadoutStartPoint ?? TcFoilRemovalHelper.GetReferencePointForReadout(plane.Curves, plane.Shape.Geometry.Frame);
                if (mReadoutX == null)
                {
                    mReadoutX = CreateLengthReadout(origin1, plane.Shape.Geometry.Frame.DirX);
                }

                mReadoutX.TargetPoint = point;
                mReadoutX.UseLeader = false;
                if (mReadoutY == null)
                {
                    mReadoutY = CreateLengthReadout(origin1, plane.Shape.Geometry.Frame.DirY);
                }

                mReadoutY.TargetPoint = point;
                mReadoutY.UseLeader = false;
            }

            if (mCounter > 0)
            {
                mCounter--;
            }
        }

        /// <summary>
        /// Deletes and nulls only readouts that still exist and are not already deleted, so the
        /// next SetReadouts call builds fresh ones.
        /// </summary>
        protected internal void DeleteReadouts()
        {
            if (mReadoutX != null && !mReadoutX.IsDeleted)
            {
                mReadoutX.Delete();
                mReadoutX = null;
            }

            if (mReadoutY != null && !mReadoutY.IsDeleted)
            {
                mReadoutY.Delete();
                mReadoutY = null;
            }
        }

        /// <summary>
        /// Shift over a preselected design curve, section curve or curve point makes the
        /// preselection point the new readout origin. This happens only if the point lies in the
        /// current sketch region: inside the face's bounding box in face mode, or inside the datum
        /// plane's curve box in plane mode.
        /// </summary>
        protected internal void OnShiftKeyDown()
        {
            var preSelectedDocObject = Window.ActiveWindow.ActiveContext.Preselection;
            var preselectedPoint = Window.ActiveWindow.ActiveContext.PreselectionPoint;
            if ((preSelectedDocObject is IDesignCurve || preSelectedDocObject is ISectionCurve || preSelectedDocObject is ICurvePoint) && preselectedPoint.HasValue)
            {
                // Passing an empty contour with isAllowedOutsideBox false makes the mode lookup
                // use the face under the point itself.
                var interactionContextMode = GetInteractionContextMode(preselectedPoint.Value, false, false, new List<TcCurveElement>());
                var isPreselectionInRange = false;
                if (interactionContextMode.ToolInteractionContextMode == TeToolInteractionContextMode.CadFace)
                {
                    var sketcherFace = interactionContextMode.SketcherFace;
                    if (sketcherFace != null)
                    {
                        if (sketcherFace.Shape.GetBoundingBox(ComponentPlacement).ContainsPoint(preselectedPoint.Value))
                        {
                            isPreselectionInRange = true;
                        }
                    }
                }
                else if (interactionContextMode.ToolInteractionContextMode == TeToolInteractionContextMode.DesignPlane || interactionContextMode.ToolInteractionContextMode == TeToolInteractionContextMode.CadPlane)
                {
                    // Returns true for a datum plane with no curves, so any point on an empty
                    // plane is accepted.
                    isPreselectionInRange = IsPointInBoundigBox(interactionContextMode.SketcherPlane, preselectedPoint.Value);
                }

                if (isPreselectionInRange)
                {
                    // Deleting the readouts makes the next SetReadouts call recreate them from the
                    // new start point.
                    DeleteReadouts();
                    mReadoutStartPoint = preselectedPoint;
                }
            }
        }

        /// <summary>
        /// Moves the operating-system mouse pointer to the screen position of cursorPoint, then
        /// pins both readouts to that point. Both readouts must already exist. It returns without
        /// doing anything when the scene is not a Part or when either control is not found.
        /// </summary>
        protected internal void EditCursorPosition(Point cursorPoint, Window toolWindow)
        {
            // The projection gives coordinates relative to the graphics area, which are converted
            // to screen coordinates further down.
            var pointOnScreen = Window.ActiveWindow.ActiveContext.ProjectToScreen(cursorPoint);
            var cadApplicationMainWindow = Control.FromHandle(Application.MainWindow.Handle);
            if (toolWindow.Scene is Part part)
            {
                var partName = part.Name;
                // Looks for the control captioned with the part name, or with the part name
                // followed by an asterisk.
                var controlCad = Find(cadApplicationMainWindow, control => control.Text == partName) ?? Find(cadApplicationMainWindow, control => control.Text == (partName + "*"));
                if (controlCad == null)
                {
                    return;
                }

                // Within that control, the drawing surface is the UserControl named
                // "GraphicsWindow".
                var controlCadWindow = Find(controlCad, control => control is UserControl && control.Name == "GraphicsWindow");
                if (controlCadWindow == null)
                {
                    return;
                }

                Cursor.Position = controlCadWindow.PointToScreen(pointOnScreen);
                mReadoutX.TargetPoint = cursorPoint;
                mReadoutX.UseLeader = false;
                mReadoutY.TargetPoint = cursorPoint;
                mReadoutY.UseLeader = false;
            }
        }

        /// <summary>
        /// Depth-first, pre-order search of a WinForms control tree. It tests the control itself
        /// before its children, returns the first match and returns null when nothing matches.
        /// </summary>
        protected internal Control Find(Control control, Predicate<Control> findPredicate)
        {
            if (findPredicate(control))
            {
                return control;
            }

            foreach (Control childControl in control.Controls)
            {
                var childTextBox = this.Find(childControl, findPredicate);
                if (childTextBox != null)
                {
                    return childTextBox;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds one Graphic per segment. Each gets a style from its element's color through
        /// GetContourStyle and uses the same display transformation, so the segments are not moved
        /// here.
        /// </summary>
        protected internal IEnumerable<Graphic> GetContourGraphics(Dictionary<CurveSegment, TcCurveElement> transformedCurveSegments, Matrix transformation)
        {
            var graphics = new List<Graphic>();
            foreach (var tcs in transformedCurveSegments)
            {
                var dsCurvePrimitive = CurvePrimitive.Create(tcs.Key);
                var dsGraphic = Graphic.Create(GetContourStyle(tcs.Value), new List<Primitive> { dsCurvePrimitive }, null, transformation);
                graphics.Add(dsGraphic);
            }

            return graphics;
        }

        /// <summary>
        /// Draws every curve in the fixed ContourStyle. If an AccessViolationException interrupts
        /// the loop, it is logged and the graphics built so far are returned.
        /// </summary>
        protected internal IEnumerable<Graphic> GetCurveGraphics(IEnumerable<ITrimmedCurve> transformedCurveSegments, Matrix transformation)
        {
            var graphics = new List<Graphic>();
            try
            {
                foreach (var trimmedCurve in transformedCurveSegments)
                {
                    var dsCurvePrimitive = CurvePrimitive.Create(trimmedCurve);
                    var dsGraphic = Graphic.Create(ContourStyle, new List<Primitive> { dsCurvePrimitive }, null, transformation);
                    graphics.Add(dsGraphic);
                }
            }
            catch (AccessViolationException ex)
            {
                Valdano.DradaRio.Common.Infrastructure.Logging.TcLogger.LogMessage(ex);
            }

            return graphics;
        }

        /// <summary>
        /// Same as the overload above, but with a caller-chosen style and curves taken from
        /// wrappers.
        /// </summary>
        protected internal IEnumerable<Graphic> GetCurveGraphics(GraphicStyle style, IEnumerable<TcCurveWrapper> transformedCurveSegments, Matrix transformation)
        {
            var graphics = new List<Graphic>();
            try
            {
                foreach (var trimmedCurve in transformedCurveSegments)
                {
                    var dsCurvePrimitive = CurvePrimitive.Create(trimmedCurve.TrimmedCurve);
                    var dsGraphic = Graphic.Create(style, new List<Primitive> { dsCurvePrimitive }, null, transformation);
                    graphics.Add(dsGraphic);
                }
            }
            catch (AccessViolationException ex)
            {
                Valdano.DradaRio.Common.Infrastructure.Logging.TcLogger.LogMessage(ex);
            }

            return graphics;
        }

        /// <summary>
        /// Each text becomes a note primitive turned by its own angle about Z. The note is placed
        /// by mapping a frame at point, whose normal is the section plane's, and then rotating
        /// about the line through point along that normal by rotationAngle. The mapping is applied
        /// first because the matrices are multiplied rotation * mapping.
        /// </summary>
        protected internal IEnumerable<Graphic> GetTextGraphics(Point point, double rotationAngle, IEnumerable<TcText> texts)
        {
            var toTransform = Matrix.CreateRotation(Line.Create(point, SectionPlane.Frame.DirZ), rotationAngle);
            var fromTransform = Matrix.CreateMapping(Frame.Create(point, SectionPlane.Frame.DirZ));
            var graphics = new List<Graphic>();
            foreach (var tcText in texts)
            {
                var placement = Matrix.Identity;
                var noteRotation = Matrix.CreateRotation(Line.Create(Point.Origin, Direction.DirZ), tcText.Angle) * placement * Frame.Create(Point.Origin, Direction.DirZ);
                var fontName = TcModeler.GetFontName(tcText);
                var textPosition = tcText.GetPositionForLocation();
                var notePrimitive = NotePrimitive.Create(tcText.Text, fontName, tcText.Height, TcModeler.GetNoteOrientation(tcText.Orientation), noteRotation, new Spacing(0, 0, 0, 0));
                graphics.Add(Graphic.Create(TextStyle, new List<Primitive>() { notePrimitive }, null, toTransform * fromTransform));
            }

            return graphics;
        }

        /// <summary>
        /// Empty, Blue and Black all render as blue, and any other color is kept. For example, a
        /// red element stays red and a black one is drawn blue.
        /// </summary>
        protected internal GraphicStyle GetContourStyle(TcCurveElement curveElement)
        {
            var curvecColor = curveElement.CurveColor;
            if (curveElement.CurveColor == Color.Empty || curveElement.CurveColor == Color.Blue || curveElement.CurveColor == Color.Black)
            {
                curvecColor = Color.Blue;
            }

            return new GraphicStyle
            {
                LineColor = curvecColor,
                FillColor = Color.WhiteSmoke,
                TextColor = Color.DarkGray,
                LineWidth = (float)2.0
            };
        }

        /// <summary>
        /// Expression-bodied, so every access returns a new style instance. Changing one instance
        /// does not affect other callers.
        /// </summary>
        protected internal static GraphicStyle ContourStyle => new GraphicStyle
        {
            LineColor = Color.Blue,
            FillColor = Color.WhiteSmoke,
            TextColor = Color.DarkGray,
            LineWidth = (float)2.0
        };

        /// <summary>
        /// Green for the part of a cutting result that will be kept. GetContourGraphics uses it
        /// when the cutting result has limits.
        /// </summary>
        protected internal static GraphicStyle ValidTemplateContourStyle => new GraphicStyle()
        {
            LineColor = Color.Green,
            FillColor = Color.WhiteSmoke,
            LineWidth = (float)2.0
        };

        /// <summary>
        /// Black, used for cutting geometry when the cutting result has no limits.
        /// </summary>
        protected internal static GraphicStyle NonRenderingTemplateContourStyle => new GraphicStyle()
        {
            LineColor = Color.Black,
            FillColor = Color.WhiteSmoke,
            LineWidth = (float)2.0
        };

        /// <summary>
        /// Red, used for both the discarded and the invalid cutting geometry.
        /// </summary>
        protected internal static GraphicStyle DiscardedTemplateContourStyle => new GraphicStyle()
        {
            LineColor = Color.Red,
            FillColor = Color.WhiteSmoke,
            LineWidth = (float)2.0
        };

        /// <summary>
        /// Style for note text only, with no fill.
        /// </summary>
        private static GraphicStyle TextStyle => new GraphicStyle() { TextColor = Color.PaleVioletRed, FillColor = Color.Empty };

        /// <summary>
        /// Bend lines are drawn twice as wide as contours.
        /// </summary>
        protected static GraphicStyle BendLineStyle => new GraphicStyle
        {
            LineColor = Color.Green,
            FillColor = Color.Green,
            TextColor = Color.DarkGray,
            LineWidth = (float)4.0
        };

        /// <summary>
        /// False for a null face or a non-planar face. Otherwise the face's plane is compared with
        /// the current section plane.
        /// </summary>
        protected bool IsPlaneCoincident(IDesignFace face)
        {
            bool isCoincident = false;
            if (face != null)
            {
                var componentTransformedPlane = face.Shape.Geometry as Plane;
                if (componentTransformedPlane != null)
                {
                    isCoincident = componentTransformedPlane.IsCoincident(SectionPlane);
                }
            }

            return isCoincident;
        }

        /// <summary>
        /// False without a section plane or a face. Otherwise the cursor ray's hit on the section
        /// plane is tested against the face shape.
        /// </summary>
        protected internal bool IsFaceContainsPoint(Line line, IDesignFace face)
        {
            bool isInFace = false;
            if (SectionPlane != null && face != null)
            {
                SectionPlane.TryIntersectLine(line, out Point pickedPoint);
                isInFace = face.Shape.ContainsPoint(pickedPoint);
            }

            return isInFace;
        }

        /// <summary>
        /// Picks the point where the ray meets the section plane, or the face's plane when there is
        /// no section plane. It then projects that point onto the face. The boolean is true only
        /// when a face and a section plane both exist and IsCursorPositionWithinBoundaryOfFace
        /// accepts the point. With neither a plane nor a planar face, the result is (Origin,
        /// false).
        /// </summary>
        protected internal Tuple<Point, bool> GetPointOnPlane(Line line, IDesignFace face)
        {
            Point pickedPoint = Point.Origin;
            if (SectionPlane != null)
            {
                SectionPlane.TryIntersectLine(line, out pickedPoint);
            }
            else if (face != null)
            {
                if (face.Shape.Geometry is Plane plane)
                {
                    plane.TryIntersectLine(line, out pickedPoint);
                }
            }

            bool isPointInsideBoundaryOfFace = false;
            var boundaryPoint = pickedPoint;
            if (face != null)
            {
                var projection = face.Shape.GetGeometry<Plane>().ProjectPoint(pickedPoint);
                // Always true because ComponentPlacement is the identity, so a face always
                // replaces the raw hit with its projection.
                if (ComponentPlacement.IsIdentity)
                {
                    boundaryPoint = projection.Point;
                }

                if (SectionPlane != null)
                {
                    isPointInsideBoundaryOfFace = IsCursorPositionWithinBoundaryOfFace(face, boundaryPoint);
                }
            }

            return new Tuple<Point, bool>(boundaryPoint, isPointInsideBoundaryOfFace);
        }

        /// <summary>
        /// True when the combined box of the given curves overlaps the combined box of the datum
        /// plane's curves, or when the plane has no curves at all. Both unions start from
        /// default(Box).
        /// </summary>
        protected bool IsPointInBoundigBox(IDatumPlane datumPlane, IEnumerable<ITrimmedCurve> curves)
        {
            if (datumPlane.Curves.Any())
            {
                var preselectorBoundingBox = curves.Aggregate(
                        default(Box),
                        (current, trimmedCurve) =>
                            current | trimmedCurve.GetBoundingBox(Matrix.Identity));

                var datumPlaneBoundingBox = datumPlane.Curves.Aggregate(
                    default(Box),
                    (current, designCurve) =>
                        current | designCurve.Shape.GetBoundingBox(Matrix.Identity));

                return !(datumPlaneBoundingBox & preselectorBoundingBox).IsEmpty;
            }

            return true;
        }

        /// <summary>
        /// True when the point lies in the union of the datum plane's curve boxes, or when the
        /// plane has no curves. The inverse placement leaves the point unchanged because the
        /// placement is the identity.
        /// </summary>
        protected bool IsPointInBoundigBox(IDatumPlane datumPlane, Point point)
        {
            var compositeBoundingBox = default(Box);
            if (datumPlane.Curves.Any())
            {
                foreach (var curve in datumPlane.Curves)
                {
                    compositeBoundingBox |= curve.Shape.GetBoundingBox(Matrix.Identity);
                }

                return compositeBoundingBox.ContainsPoint(ComponentPlacement.Inverse * point);
            }

            return true;
        }

        /// <summary>
        /// Uses the readout target first, so a live Y readout's target is snapped instead of the
        /// raw cursor hit.
        /// </summary>
        protected internal Point GetSnappedPoint(Line cursorRay)
        {
            var cursorPickedPoint = GetReadoutTargetPoint(cursorRay);
            return GetSnappedPoint(cursorPickedPoint);
        }

        /// <summary>
        /// Returns null when there are no bend lines, so callers must check. Otherwise all lines
        /// share one Graphic with BendLineStyle.
        /// </summary>
        protected internal Graphic CreateBendGraphic(IEnumerable<ITrimmedCurve> bendLines, Matrix transformation)
        {
            Graphic graphic = null;
            if (bendLines.Any())
            {
                var curvePrimitives = bendLines.Select(CurvePrimitive.Create).Cast<Primitive>().ToList();
                graphic = Graphic.Create(BendLineStyle, curvePrimitives, null, transformation);
            }

            return graphic;
        }

        /// <summary>
        /// Builds the rotation about the section plane normal through point. It then adds a
        /// translation that moves the profile reference point, mapped into the section frame and
        /// rotated, onto point. The result holds the translation and rotation but not the frame
        /// mapping. For example, with no rotation, a mapped reference point of (2,1,0) and point
        /// (5,5,0), the translation is (3,4,0).
        /// </summary>
        protected internal Matrix GetTransformation(Point point, Point profileReferencePoint, double rotationAngle)
        {
            var toTransform = Matrix.CreateRotation(Line.Create(point, SectionPlane.Frame.DirZ), rotationAngle);
            var fromTransform = Matrix.CreateMapping(SectionPlane.Frame);
            var rotatedRefPoint = toTransform * fromTransform * profileReferencePoint;
            var offsetMatrix = Matrix.CreateTranslation(point - rotatedRefPoint);
            return offsetMatrix * toTransform;
        }

        /// <summary>
        /// Only TcSimpleBend entries contribute, and other bend kinds are skipped. A bend angle
        /// greater than zero keeps each segment as a solid line; any other angle replaces it with a
        /// dashed one. All results are moved by mapping.
        /// </summary>
        protected internal IEnumerable<CurveSegment> GetBends(Matrix mapping, Dictionary<TcBend, List<CurveSegment>> bendData)
        {
            var profileBends = new List<CurveSegment>();
            foreach (var bendElement in bendData)
            {
                if (bendElement.Key is TcSimpleBend bend)
                {
                    foreach (var curveSegment in bendElement.Value)
                    {
                        // CompareLengths returns 1 only when the angle is greater than zero within
                        // tolerance.
                        if (TcAccuracy.CompareLengths(bend.GetBendData().BendingAngle, 0.0) == 1)
                        {
                            var profileBendGeometry = curveSegment.CreateTransformedCopy(mapping);
                            profileBends.Add(profileBendGeometry);
                        }
                        else
                        {
                            var startPoint = curveSegment.StartPoint;
                            var endPoint = curveSegment.EndPoint;

                            // Divides the segment into 13 equal steps, which gives 14 points
                            // numbered 0 to 13.
                            var deltaX = (endPoint.X - startPoint.X) / 13.0;
                            var deltaY = (endPoint.Y - startPoint.Y) / 13.0;
                            var deltaZ = (endPoint.Z - startPoint.Z) / 13.0;
                            var curveSegmntPoints = new List<Point>();
                            for (int i = 0; i < 14; i++)
                            {
                                curveSegmntPoints.Add(Point.Create(startPoint.X + (i * deltaX), startPoint.Y + (i * deltaY), startPoint.Z + (i * deltaZ)));
                            }

                            var pts = curveSegmntPoints.ToArray();
                            // Five dashes, each 1/13 of the length, with 2/13 gaps between them.
                            // For example, a segment 13 long gives dashes over [0,1], [3,4],
                            // [6,7], [9,10] and [12,13].
                            profileBends.Add(CurveSegment.Create(pts.ElementAt(0), pts.ElementAt(1)).CreateTransformedCopy(mapping));
                            profileBends.Add(CurveSegment.Create(pts.ElementAt(3), pts.ElementAt(4)).CreateTransformedCopy(mapping));
                            profileBends.Add(CurveSegment.Create(pts.ElementAt(6), pts.ElementAt(7)).CreateTransformedCopy(mapping));
                            profileBends.Add(CurveSegment.Create(pts.ElementAt(9), pts.ElementAt(10)).CreateTransformedCopy(mapping));
                            profileBends.Add(CurveSegment.Create(pts.ElementAt(12), pts.ElementAt(13)).CreateTransformedCopy(mapping));
                        }
                    }
                }
            }

            return profileBends;
        }

        /// <summary>
        /// FORM_TOOL_TYPE and FORM_DIRECTION are always written. The tool id and name are handled
        /// only when both are non-empty. An id of "0" is not written, and it makes an empty
        /// alternative text default to "None". A name equal to UNDEFINED in any letter case is not
        /// written. For example, id "0", name "A" and empty alternativeText give FORM_TOOL_NAME=A
        /// and AlternativeText=None.
        /// </summary>
        protected internal void SetTextAttributes(DocObject docObject, TsSheetMetalFormData formData, string profile, string alternativeText, string alternativeGeometry, string processingTemplateText)
        {
            docObject.SetTextAttribute("FORM_TOOL_TYPE", profile);
            docObject.SetTextAttribute("FORM_DIRECTION", formData.FormDirection.ToString());
            if (!string.IsNullOrEmpty(formData.DatabaseToolId) && !string.IsNullOrEmpty(formData.DatabaseToolName))
            {
                if (formData.DatabaseToolId != "0")
                {
                    docObject.SetTextAttribute("FORM_TOOL_ID", formData.DatabaseToolId);
                }
                else if (string.IsNullOrEmpty(alternativeText))
                {
                    alternativeText = "None";
                }

                if (formData.DatabaseToolName.ToUpperInvariant() != "UNDEFINED")
                {
                    docObject.SetTextAttribute("FORM_TOOL_NAME", formData.DatabaseToolName);
                }
            }

            // The processing template is stored only for the PunchMakeShift3DFormTool profile
            // type, and only when text is given.
            if (formData.FormingProfileType == TeFormingProfile.PunchMakeShift3DFormTool && !string.IsNullOrEmpty(processingTemplateText))
            {
                docObject.SetTextAttribute("FORM_PROCESSING_TEMPLATE", processingTemplateText);
            }

            if (!string.IsNullOrEmpty(alternativeText))
            {
                docObject.SetTextAttribute("AlternativeText", alternativeText);
            }

            if (!string.IsNullOrEmpty(alternativeGeometry))
            {
                docObject.SetTextAttribute("AlternativeGeometry", alternativeGeometry);
            }
        }

        /// <summary>
        /// Stores the tool id when it is a real id, meaning non-empty and not "0". Otherwise it
        /// stores the alternative text, unless that is empty or the "None" placeholder. Each object
        /// then gets the rotation angle and the reference point through its modeler entity.
        /// </summary>
        protected internal void SetTextAttributesOn2DGeometry(IEnumerable<DocObject> formProfile2D, TsSheetMetalFormData formData, string alternativeText)
        {
            if (!string.IsNullOrEmpty(formData.DatabaseToolId) && formData.DatabaseToolId != "0")
            {
                TcQualityAttributeSetter.AddConnectedAttribute(new TsQualtityAttribute("VALDANO.DradaRio.FormToolId", formData.DatabaseToolId, TeQualityAttributeType.String), formProfile2D);
            }
            else if (!string.IsNullOrEmpty(alternativeText) && alternativeText != "None")
            {
                TcQualityAttributeSetter.AddConnectedAttribute(new TsQualtityAttribute("VALDANO.DradaRio.TextProcessingSample", alternativeText, TeQualityAttributeType.String), formProfile2D);
            }

            // The invariant culture keeps a decimal point whatever the locale, so 1.5 is stored as
            // "1.5".
            var rotationAngleAttribute = new TsQualtityAttribute("VALDANO.DradaRio.FormRotationAngle", formData.RotationAngle.ToString(CultureInfo.InvariantCulture), TeQualityAttributeType.Double);
            // The reference point is stored as "X,Y,Z" built with the invariant culture's number
            // format.
            var referencePointAttributeValue = formData.StartPoint.X.ToString(CultureInfo.InvariantCulture) + "," + formData.StartPoint.Y.ToString(CultureInfo.InvariantCulture) + "," + formData.StartPoint.Z.ToString(CultureInfo.InvariantCulture);
            var referencePointAttribute = new TsQualtityAttribute("VALDANO.DradaRio.FormReferencePoint", referencePointAttributeValue, TeQualityAttributeType.Point);
            foreach (var docObject in formProfile2D)
            {
                (TcModelerEntityFactory.Create(docObject, true) as TcModelerEntity).AddAttributeUsingID(new List<TsQualtityAttribute> { rotationAngleAttribute, referencePointAttribute });
            }
        }

        /// <summary>
        /// Returns pickedPoint unchanged when nothing snappable is preselected, or when the nearest
        /// candidate is not close enough.
        /// </summary>
        protected internal Point GetSnappedPoint(Point pickedPoint)
        {
            var points = this.GetSnappablePoints();
            var finalPoint = pickedPoint;
            if (points.Any())
            {
                finalPoint = this.FindClosestPoint(points, pickedPoint);
            }

            return finalPoint;
        }

        /// <summary>
        /// Candidate snap points by curve type. A line gives start, end and midpoint. An arc gives
        /// start, end, center and arc midpoint. A closed circle, whose start equals its end, gives
        /// only its center. An ellipse gives its start and frame origin. A point curve gives its
        /// start. Any other type gives an empty list.
        /// </summary>
        private static List<Point> GetPoints(ITrimmedCurve preselctedCurve)
        {
            var pointsFromCurve = new List<Point>();
            if (preselctedCurve.GetGeometry<Line>() != null)
            {
                var startPoint = preselctedCurve.StartPoint;
                var endPoint = preselctedCurve.EndPoint;
                var midPoint = TcSpaceClaimCurveUtils.GetMidPoint(preselctedCurve);
                pointsFromCurve = new List<Point> { startPoint, endPoint, midPoint };
            }
            else if (preselctedCurve.GetGeometry<Circle>() != null)
            {
                var startPoint = preselctedCurve.StartPoint;
                var endPoint = preselctedCurve.EndPoint;
                var center = (preselctedCurve.Geometry as Circle).Axis.Origin;
                if (!startPoint.Equals(endPoint))
                {
                    var arcMidPoint = TcReplaceThinSlitContourHelper.GetArcMidPoint(startPoint, endPoint, center);
                    pointsFromCurve = new List<Point> { startPoint, endPoint, center, arcMidPoint };
                }
                else
                {
                    pointsFromCurve = new List<Point> { center };
                }
            }
            else if (preselctedCurve.GetGeometry<Ellipse>() != null)
            {
                pointsFromCurve = new List<Point> { preselctedCurve.StartPoint, preselctedCurve.GetGeometry<Ellipse>().Frame.Origin };
            }
            else if (preselctedCurve.GetGeometry<PointCurve>() != null)
            {
                pointsFromCurve = new List<Point> { preselctedCurve.StartPoint };
            }

            return pointsFromCurve;
        }

        /// <summary>
        /// Returns the default mode value when there is no section plane or no active component.
        /// Otherwise the order of precedence is an active datum lying on the section plane, then a
        /// face, then the first non-deleted template datum plane on the section plane. This method
        /// never produces CadPlane.
        /// </summary>
        protected TsToolInteractionContextMode GetInteractionContextMode(Point point, bool isProfileContainsText, bool isAllowedOutsideBox, IEnumerable<TcCurveElement> contourCopy)
        {
            TsToolInteractionContextMode interactionContextMode = default(TsToolInteractionContextMode);
            if (SectionPlane != null)
            {
                var component = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();
                if (component != null)
                {
                    var activeDatum = Window.ActiveWindow.ActiveContext.ActiveDatum;
                    if (activeDatum != null && TcPunch3DFormHelper.IsAddOn2DPlane((IDatumPlane)activeDatum.Master, SectionPlane))
                    {
                        interactionContextMode = new TsToolInteractionContextMode()
                        {
                            ToolInteractionContextMode = TeToolInteractionContextMode.DesignPlane,
                            SketcherPlane = (IDatumPlane)activeDatum.Master
                        };
                    }
                    else
                    {
                        IDesignFace sketcherFace;
                        // With isAllowedOutsideBox set and no text in the profile, the face is
                        // found from the contour curves. Otherwise it is the face under the point.
                        if (isAllowedOutsideBox && !isProfileContainsText)
                        {
                            var curves = contourCopy.Select(c => c.Curve);
                            sketcherFace = TcFoilRemovalHelper.GetSketcherDesignFace(component, SectionPlane, curves.ToList());
                        }
                        else
                        {
                            sketcherFace = TcFoilRemovalHelper.GetSketcherDesignFace(point, SectionPlane);
                        }

                        if (sketcherFace != null)
                        {
                            interactionContextMode = new TsToolInteractionContextMode()
                            {
                                ToolInteractionContextMode = TeToolInteractionContextMode.CadFace,
                                SketcherFace = sketcherFace
                            };
                        }
                        else
                        {
                            if (component.Template != null)
                            {
                                var activeDataPlane = component.Template.DatumPlanes.FirstOrDefault(dp => !dp.IsDeleted && TcPunch3DFormHelper.IsAddOn2DPlane(dp, SectionPlane));
                                if (activeDataPlane != null)
                                {
                                    interactionContextMode = new TsToolInteractionContextMode()
                                    {
                                        ToolInteractionContextMode = TeToolInteractionContextMode.DesignPlane,
                                        SketcherPlane = activeDataPlane
                                    };
                                }
                            }
                        }
                    }
                }
            }

            return interactionContextMode;
        }

        protected internal bool Is2DPlaneActivated()
        {
            return Window.ActiveContext.ActiveDatum != null;
        }

        /// <summary>
        /// Sorts by descending distance and takes the last item, which is the nearest point. It
        /// snaps only when that distance is below 0.005. For example, with candidates 0.003 and 0.2
        /// away, the first one is returned; if the nearest is 0.01 away, pickedPoint is kept.
        /// </summary>
        private Point FindClosestPoint(List<Point> points, Point pickedPoint)
        {
            var sortedPoints = points.OrderByDescending(pt => (pt - pickedPoint).Magnitude);
            var minPointByDistance = sortedPoints.LastOrDefault();
            if (TcAccuracy.CompareLengths((pickedPoint - minPointByDistance).Magnitude, 0.005) == -1)
            {
                return minPointByDistance;
            }

            return pickedPoint;
        }

        /// <summary>
        /// Only the preselection's master type matters: a design curve, a section curve or a curve
        /// point. Anything else, or no preselection, gives an empty list.
        /// </summary>
        protected internal List<Point> GetSnappablePoints()
        {
            var pointsToBeSnapped = new List<Point>();
            var preSelectedObject = Window.ActiveContext.Preselection;
            if (preSelectedObject != null)
            {
                if (preSelectedObject.Master is DesignCurve preselctedDesignCurve)
                {
                    pointsToBeSnapped = GetPoints(preselctedDesignCurve.Shape);
                }

                if (preSelectedObject.Master is SectionCurve preselctedSectionCurve)
                {
                    pointsToBeSnapped = GetPoints(preselctedSectionCurve.Shape);
                }

                if (preSelectedObject.Master is CurvePoint preselectedPoint)
                {
                    pointsToBeSnapped = new List<Point> { preselectedPoint.Position };
                }
            }

            return pointsToBeSnapped;
        }

        /// <summary>
        /// Maps every bend line of the profile into referenceFrame. It translates the result so the
        /// profile reference point lands on the frame origin, and then rotates it about the frame
        /// normal by rotationAngle. The result is an empty dictionary when the profile has no
        /// curves.
        /// </summary>
        protected internal Dictionary<TcBend, List<CurveSegment>> GetTransformedCurveSegmentsForBends(Frame referenceFrame, double rotationAngle, TsFormProfile profile)
        {
            var bendLineDict = new Dictionary<TcBend, List<CurveSegment>>();
            if (profile.ProfileCurves != null && profile.ProfileCurves.Any())
            {
                var mapping = Matrix.CreateMapping(referenceFrame);
                var sketchPoint = referenceFrame.Origin;
                var rotatedProfileReferencePoint = mapping * profile.ProfileReferencePoint;
                var offsetMatrix = Matrix.CreateTranslation(sketchPoint - rotatedProfileReferencePoint);
                // The product is rotation * translation and is applied after mapping, so the order
                // is map, then shift, then rotate.
                var toTransform = Matrix.CreateRotation(Line.Create(sketchPoint, referenceFrame.DirZ), rotationAngle) * offsetMatrix;
                foreach (KeyValuePair<TcBend, List<CurveSegment>> entry in profile.BendLineDict)
                {
                    var curveSegments = new List<CurveSegment>();
                    foreach (var curveSegment in entry.Value)
                    {
                        curveSegments.Add((curveSegment.CreateTransformedCopy(toTransform * mapping)));
                    }

                    bendLineDict.Add(entry.Key, curveSegments);
                }
            }

            return bendLineDict;
        }

        /// <summary>
        /// Returns the face plane's axes at the given origin. When the face shape is reversed, X is
        /// negated, which flips the frame normal (X × Y) to match the reversed face.
        /// </summary>
        protected internal Frame GetSketcherFaceFrame(Point origin, IDesignFace face, int formDirection)
        {
            var planeTrans = (face.Shape.GetGeometry<Plane>()).CreateTransformedCopy(ComponentPlacement);
            var dirX = Direction.Create(planeTrans.Frame.DirX.X, planeTrans.Frame.DirX.Y, planeTrans.Frame.DirX.Z);
            var dirY = Direction.Create(planeTrans.Frame.DirY.X, planeTrans.Frame.DirY.Y, planeTrans.Frame.DirY.Z);
            if (face.Shape.IsReversed)
            {
                dirX = -dirX;
            }

            return Frame.Create(origin, dirX, dirY);
        }

        /// <summary>
        /// Copies the section plane's axes to a new origin. A section plane must exist.
        /// </summary>
        protected internal Frame GetSectionPlaneFrame(Point origin)
        {
            var dirX = Direction.Create(SectionPlane.Frame.DirX.X, SectionPlane.Frame.DirX.Y, SectionPlane.Frame.DirX.Z);
            var dirY = Direction.Create(SectionPlane.Frame.DirY.X, SectionPlane.Frame.DirY.Y, SectionPlane.Frame.DirY.Z);
            return Frame.Create(origin, dirX, dirY);
        }

        /// <summary>
        /// Integer division by 120 discards partial deltas, so 60 gives no change and 240 gives two
        /// steps. Each step is π/12 (15°). A sum whose absolute value equals 2π within tolerance is
        /// reset to 0; for example, 11π/6 plus one step gives 0.
        /// </summary>
        protected internal double GetUpdatedRotationAngle(int delta, double currentRotationAngle)
        {
            delta = delta / 120;
            double deltaAngle = delta * (Math.PI / 12.0);
            var rotationAngle = currentRotationAngle + deltaAngle;
            if (TcAccuracy.CompareAngles(Math.Abs(rotationAngle), 2 * Math.PI) == 0)
            {
                rotationAngle = 0.0;
            }

            return rotationAngle;
        }

        /// <summary>
        /// Keeps the given face while it is live, coplanar with the section plane and under the
        /// cursor. Otherwise it looks the face up again at the cursor's hit on the section plane
        /// and reports an update, even when that lookup returns null. Without a section plane, the
        /// old face is returned and isFaceUpdated stays false.
        /// </summary>
        protected internal IDesignFace UpdateSketcherFace(Line cursorRay, IDesignFace face, out bool isFaceUpdated)
        {
            isFaceUpdated = false;
            if (face == null || face.IsDeleted || !this.IsPlaneCoincident(face) || !this.IsFaceContainsPoint(cursorRay, face))
            {
                if (SectionPlane != null)
                {
                    SectionPlane.TryIntersectLine(cursorRay, out Point pickedPoint);
                    var projcection = SectionPlane.ProjectPoint(pickedPoint).Point;
                    face = TcFoilRemovalHelper.GetSketcherDesignFace(TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent(), SectionPlane, projcection);
                    isFaceUpdated = true;
                }
            }

            return face;
        }

        /// <summary>
        /// Only the design-plane and face modes change the status text. Any other mode leaves the
        /// previous text.
        /// </summary>
        protected internal void SetStatusText(TeToolInteractionContextMode contextMode)
        {
            if (contextMode == TeToolInteractionContextMode.DesignPlane)
            {
                this.StatusText = CadViewResources.DesignPlaneInteractionContext;
            }

            if (contextMode == TeToolInteractionContextMode.CadFace)
            {
                this.StatusText = CadViewResources.DesignFaceInteractionContext;
            }
        }

        /// <summary>
        /// Clears only the start point, not the readouts, so the next refresh measures from an
        /// origin derived from the new face or plane.
        /// </summary>
        private void OnNewSketchPlaneSelected(object sender, CommandExecutingEventArgs e)
        {
            this.mReadoutStartPoint = null;
        }

        /// <summary>
        /// Clearing the start point first means recreated readouts use an origin derived from the
        /// geometry.
        /// </summary>
        protected internal void ResetReadouts()
        {
            this.mReadoutStartPoint = null;
            this.DeleteReadouts();
        }

        /// <summary>
        /// All three operation commands are disabled first and enabled again only in design-plane
        /// mode, so no earlier state carries over.
        /// </summary>
        protected internal void SetNotchCreationOptions(TeToolInteractionContextMode contextMode)
        {
            var complementCommand = Command.GetCommand("ComplementOperationOption");
            complementCommand.IsEnabled = false;
            var intersectCommand = Command.GetCommand("IntersectionOperationOption");
            intersectCommand.IsEnabled = false;
            var unionCommand = Command.GetCommand("UnionOperationOption");
            unionCommand.IsEnabled = false;
            if (contextMode == TeToolInteractionContextMode.DesignPlane)
            {
                complementCommand.IsEnabled = true;
                intersectCommand.IsEnabled = true;
                unionCommand.IsEnabled = true;
            }
        }

        /// <summary>
        /// In design-plane mode, for any option other than ReplaceOriginal, the contour is split by
        /// the template creator and colored by result. In every other case it is drawn as a plain
        /// contour. An AccessViolationException is logged, and the graphics collected so far are
        /// returned.
        /// </summary>
        protected internal IEnumerable<Graphic> GetContourGraphics(
            Point point,
            Te2DTemplateCreationOption option,
            Matrix transform,
            Dictionary<CurveSegment, TcCurveElement> transformedCurveSegments,
            bool isOpenContour)
        {
            var graphics = new List<Graphic>();
            try
            {
                // isAllowedOutsideBox is true here, so the mode lookup finds the face from the
                // contour curves instead of from the point.
                var contextMode = this.GetInteractionContextMode(point, false, true, transformedCurveSegments.Select(tcs => tcs.Value));
                if (contextMode.ToolInteractionContextMode == TeToolInteractionContextMode.DesignPlane)
                {
                    if (option != Te2DTemplateCreationOption.ReplaceOriginal)
                    {
                        // Rebuilds each segment with transformed geometry but its original
                        // parameter bounds, so the cutting geometry is already in place and is
                        // drawn below with the identity matrix.
                        IEnumerable<ITrimmedCurve> curves = transformedCurveSegments.Select(c => CurveSegment.Create(c.Key.Geometry.CreateTransformedCopy(transform), c.Key.Bounds));
                        bool hasLimits;
                        var cuttingGeometry = Tc2DTemplateCreator.GetCuttingGeometryForRendering(option, curves.ToList(), contextMode.SketcherPlane.Master, isOpenContour, out hasLimits);
                        if (hasLimits)
                        {
                            graphics.AddRange(this.GetCurveGraphics(TcLaPuProcessingToolBase.ValidTemplateContourStyle, cuttingGeometry.ValidTemplateGeometry, Matrix.Identity));
                            graphics.AddRange(this.GetCurveGraphics(TcLaPuProcessingToolBase.DiscardedTemplateContourStyle, cuttingGeometry.DiscardedTemplateGeometry, Matrix.Identity));
                            graphics.AddRange(this.GetCurveGraphics(TcLaPuProcessingToolBase.DiscardedTemplateContourStyle, cuttingGeometry.InvalidTemplateGeometry, Matrix.Identity));
                        }
                        else
                        {
                            graphics.AddRange(this.GetCurveGraphics(TcLaPuProcessingToolBase.NonRenderingTemplateContourStyle, cuttingGeometry.ValidTemplateGeometry, Matrix.Identity));
                        }
                    }
                    else
                    {
                        graphics.AddRange(GetContourGraphics(transformedCurveSegments, transform));
                    }
                }
                else
                {
                    graphics.AddRange(GetContourGraphics(transformedCurveSegments, transform));
                }
            }
            catch (AccessViolationException ex)
            {
                Valdano.DradaRio.Common.Infrastructure.Logging.TcLogger.LogMessage(ex);
            }

            return graphics;
        }
    }
}
