using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Extensibility;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.Commands.ReplaceThinSlitContour;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.SystemServices;
using Point = SpaceClaim.Api.V16.Geometry.Point;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    public class TcReplaceThinSlitContourTool : TcLaPuProcessingToolBase
    {
        #region Internal Properties

        /// <summary>
        /// Placement of the Component (Needed for setting the graphic at correct position)
        /// </summary>
        protected internal static Matrix Placement
        {
            get
            {
                // Identity is used when there is no active component, or when the active component
                // is empty.
                var matrix = Matrix.Identity;
                var com = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent();
                if (com != null && !TcSpaceClaimComponentUtils.IsEmptyComponent(com))
                {
                    matrix = com.Placement;
                }
                return matrix;
            }
        }

        #endregion

        #region Private Fields

        private IEnumerable<Edge> mEdgesToMark;
        private IEnumerable<DesignCurve> mCurves;
        private readonly Command mCommand;
        private readonly TcReplaceThinSlitContourViewModel mViewModel;
        private readonly TcEnableOblongContourOptionCommand mEnableOblongContourOptionCommand;
        private readonly TcEnableRectangularContourOptionCommand mEnableRectangularContourOptionCommand;
        private readonly TcHighlightAllThinSlitContoursCommand mHighlightAllThinSlitContoursCommand;
        private readonly TcReplaceThinSlitLabelsCommand mReplaceThinSlitLabelsCommand;
        private readonly TcReplaceThinSlitOptionsGroupCmd mReplaceThinSlitOptionsGroupCmd;
        private readonly TcSetMaxThinSlitWidthCommand mMaxThinSlitWidthCommand;
        private readonly List<TcPrimitive> mPrimitives;

        #endregion

        #region Ctor

        /// <summary>
        /// The tool works in both solid and sketch modes, which covers 3D edges and faces as well
        /// as 2D curves.
        /// </summary>
        public TcReplaceThinSlitContourTool(Command command) :
            base(InteractionMode.Solid, InteractionMode.Sketch)
        {
            mCommand = command;
            mViewModel = new TcReplaceThinSlitContourViewModel();
            mViewModel.PropertyChanged += OnPropertyChanged;
            DataContext = mViewModel;

            mEnableOblongContourOptionCommand = new TcEnableOblongContourOptionCommand(mViewModel);
            mEnableOblongContourOptionCommand.Initialize();

            mEnableRectangularContourOptionCommand = new TcEnableRectangularContourOptionCommand(mViewModel);
            mEnableRectangularContourOptionCommand.Initialize();

            mHighlightAllThinSlitContoursCommand = new TcHighlightAllThinSlitContoursCommand(mViewModel);
            mHighlightAllThinSlitContoursCommand.Initialize();

            mReplaceThinSlitLabelsCommand = new TcReplaceThinSlitLabelsCommand(mViewModel);
            mReplaceThinSlitLabelsCommand.Initialize();

            mReplaceThinSlitOptionsGroupCmd = new TcReplaceThinSlitOptionsGroupCmd(mViewModel);
            mReplaceThinSlitOptionsGroupCmd.Initialize();

            mMaxThinSlitWidthCommand = new TcSetMaxThinSlitWidthCommand(mViewModel);
            mMaxThinSlitWidthCommand.Initialize();

            mPrimitives = new List<TcPrimitive>();           
        }

        #endregion

        public override string OptionsXml
        {
            get
            {
                // The resource template is filled positionally, so the argument order has to match
                // the placeholders in ReplaceThinSlitToolOptions.
                return string.Format(BoostDesignCommands.ReplaceThinSlitToolOptions,
                    mReplaceThinSlitOptionsGroupCmd.Command.Name,
                    mHighlightAllThinSlitContoursCommand.Command.Name,
                    mEnableRectangularContourOptionCommand.Command.Name,
                    mEnableOblongContourOptionCommand.Command.Name,
                    mReplaceThinSlitLabelsCommand.Command.Name,
                    mMaxThinSlitWidthCommand.Command.Name);
            }
        }

        /// <summary>
        /// Data Context for Tool (holding the Properties)
        /// </summary>
        public override TcBaseViewModel DataContext { get; set; }

        /// <summary>
        /// Method used to identify and highlight all Thin Slit Contours
        /// </summary>
        public void IdentifyAndCreateIndicatorsForThinSlitContours()
        {
            // Whole-part highlighting runs only when no datum is active. When working on a datum
            // plane, nothing is collected here.
            if (InteractionContext == null || InteractionContext.ActiveDatum == null)
            {
                //Get the current Face
                var sheetMetalAspect = Tc2DProcessingHelper.SheetMetalAspect;
                var anchorFace = TcSpaceClaimUtils.GetAnchorFace(sheetMetalAspect.Owner);
                if (anchorFace != null)
                {
                    //Get Connected Faces
                    var connectedFaces = Tc2DProcessingUtility.GetConnectedFaces(anchorFace);
                    var faces = new List<DesignFace>();
                    foreach (var face in connectedFaces)
                    {
                        // Only inner loops can be slits; the outer boundary of a face never
                        // counts.
                        foreach (var loop in face.Shape.Loops.Where(loop => loop.IsOuter == false))
                        {
                            var edges = loop.Edges;
                            //Check whether Edges already have an attribute or not
                            //Dont allow rotated Slits in Any case...If it is not AxisParallel, that check will fail in "IsValidThinSlitContour(edges...)"
                            if (edges.Any(e => TcReplaceThinSlitContourHelper.IsAttributeAlreadyAdded(face.Parent.GetDesignEdge(e), "Schlitzkontur")))
                                continue;
                            // At least one convex edge is required. A loop whose edges are all
                            // concave is not treated as a cut-out slit.
                            if (edges.Any(e => !e.IsConcave) && IsValidThinSlitContour(edges, face, mViewModel.EnableRectangularContours, mViewModel.EnableOblongContours))
                            {
                                //Get Faces of the Side where a possible Thinslit can be found
                                var sideFaces =
                                    TcReplaceThinSlitContourHelper.GetSideFaces(edges, face, sheetMetalAspect).ToList();
                                if(sideFaces.Any())
                                    faces.AddRange(sideFaces);
                            }
                        }
                    }
                    //Highlight if At least One Thinslit is Found
                    if(faces.Any())
                    {
                        // Primitives are appended, not replaced. Callers clear them first through
                        // DeleteIndicator or ResetValues to avoid showing duplicate highlights.
                        mPrimitives.AddRange(TcSpaceClaimUtils.CreatePrimitives(faces));
                        Rendering = CreateFaceGraphic();
                    }
                }
            }
        }

        /// <summary>
        /// Reset Values, Graphic and Delete Indicator when Viewport changes
        /// </summary>
        public void ResetValues()
        {
            mEdgesToMark = null;
            mCurves = null;
            DeleteIndicator();
            Rendering = null;
        }

        /// <summary>
        /// Method is called when Tool is enabled or Disabled.
        /// </summary>
        /// <param name="enable"></param>
        protected override void OnEnable(bool enable)
        {
            if (enable)
            {
                if (mViewModel != null && mViewModel.HighlightAllContours)
                {
                    // Old indicators are cleared first, because IdentifyAndCreateIndicators...
                    // appends to mPrimitives.
                    DeleteIndicator();
                    IdentifyAndCreateIndicatorsForThinSlitContours();
                }
            }
            else
            {
                // When the tool is disabled, stored edges, curves and graphics are dropped so that
                // nothing stale can be marked or shown later.
                ResetValues();
            }

            mCommand.IsChecked = enable;
            base.OnEnable(enable);
        }

        /// <summary>
        /// press left mouse to set attribute
        /// </summary>
        /// <param name="cursorPos"></param>
        /// <param name="cursorRay"></param>
        /// <param name="button"></param>
        /// <returns></returns>
        protected override bool OnMouseUp(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button)
        {
            if (button == MouseButtons.Left)
            {
                //Set Attribute on the Selected Edges
                if (mEdgesToMark != null && mEdgesToMark.Any())
                {
                    // All edges of the loop belong to one body, so the first edge is enough to
                    // resolve the design body.
                    var body = TcReplaceThinSlitContourHelper.GetDesignBody(mEdgesToMark.First());
                    // Marking goes ahead only if none of the hovered edges already carries the
                    // attribute, so a second click on the same slit does nothing.
                    if (!mEdgesToMark.Any(e => TcReplaceThinSlitContourHelper.IsAttributeAlreadyAdded(body.GetDesignEdge(e), "Schlitzkontur")))
                    {
                        // Running through TcKernel.Execute with a checkpoint name groups every
                        // edge attribute into a single undoable step.
                        TcKernel.Execute(CadViewResources.Replace_Thin_Slit_Checkpoint,
                        new TdCommandTask(() =>
                        {
                            foreach (var edge in mEdgesToMark)
                            {
                                var tcEdge = new TcEdge(new TcSpaceClaimEdge(body.GetDesignEdge(edge)));
                                var attr = new TsQualtityAttribute("Schlitzkontur", true.ToString(), TeQualityAttributeType.Internal);
                                tcEdge.AddAttribute(new List<TsQualtityAttribute> { attr });
                            }
                        }));
                        //If Highlight all is on then after marking thinslits need to again highlight remaining ones.
                        if (mViewModel.HighlightAllContours)
                        {
                            ResetValues();
                            IdentifyAndCreateIndicatorsForThinSlitContours();
                        }
                    }
                }
                //Set Attribute on the 2D Curves
                if (mCurves != null)
                {
                    if (!mCurves.Any(c => c.TextAttributes.ContainsKey("Schlitzkontur")))
                    {
                        TcKernel.Execute(CadViewResources.Replace_Thin_Slit_Checkpoint,
                        new TdCommandTask(() =>
                        {
                            foreach (var curve in mCurves)
                            {
                                var tcCurve = new TcWireCurve(new TcSpaceClaimWireCurve(curve));
                                var attr = new TsQualtityAttribute("Schlitzkontur", true.ToString(), TeQualityAttributeType.Internal);
                                tcCurve.AddAttribute(new List<TsQualtityAttribute> { attr });
                            }
                        }));
                    }
                }
            }

            return base.OnMouseUp(cursorPos, cursorRay, button);
        }

        /// <summary>
        /// Mouse Hover Event.
        /// </summary>
        /// <param name="cursorPos"></param>
        /// <param name="cursorRay"></param>
        /// <param name="button"></param>
        /// <returns></returns>
        protected override bool OnMouseMove(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button)
        {
            // hasThinSlit means the hovered contour is already marked, and it takes priority over
            // isSlit when choosing what to render.
            bool isSlit = false, hasThinSlit = false;
            DesignFace topFace = null;
            //2D View
            //Doing following things for highlighting:
            //1) if preselected object (getting highlighted) is an edge on a Sheetmetal Part
            //2) If Preselected object is a Face
            //3) Preselected object is a 2D curve
            var preSelectedObj = Window.ActiveWindow.ActiveContext.Preselection;
            if (preSelectedObj is IDesignEdge)
            {
                var selectedEdge = preSelectedObj.Master as DesignEdge;
                //Process only 3D Geometry (Not Flat Patterns)
                if (selectedEdge != null && selectedEdge.Parent.Parent.FlatPattern == null)
                {
                    var sheetMetalAspect = Tc2DProcessingHelper.SheetMetalAspect;
                    //Get the Top face of the Part
                    topFace = TcReplaceThinSlitContourHelper.GetTopFace(selectedEdge, sheetMetalAspect);
                    if (topFace != null)
                    {
                        var innerLoops = topFace.Shape.Loops.Where(l => l.IsOuter == false);
                        //Get Edges of each inner Loop of the Face
                        foreach (var loop in innerLoops)
                        {
                            var edges = loop.Edges;
                            //Check if hovered edge belongs to this face
                            var isEdgeValidToProcess = edges.Any(e => e.Equals(selectedEdge.Shape))
                                                       && edges.Any(e => !e.IsConcave);

                            if (isEdgeValidToProcess)
                            {
                                //Highlight only if there is no Face or Edge of the Thin Slit Contour which is already marked.
                                if (edges.Any(e =>
                                        TcReplaceThinSlitContourHelper.IsAttributeAlreadyAdded(
                                            topFace.Parent.GetDesignEdge(e), "Schlitzkontur")))
                                {
                                    hasThinSlit = true;
                                    break;
                                }

                                isSlit = IsValidThinSlitContour(edges, topFace, mViewModel.EnableRectangularContours,
                                    mViewModel.EnableOblongContours);
                                //Highlight on HoverOver
                                if (isSlit)
                                {
                                    //Store Edges
                                    mEdgesToMark = edges;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            //3D View - If hovering on a face
            else if (preSelectedObj is IDesignFace)
            {
                var selectedFace = preSelectedObj.Master as DesignFace;
                //Process only 3D Geometry (Not Flat Patterns)
                if (selectedFace != null && selectedFace.Parent.Parent.FlatPattern == null)
                {
                    var sheetMetalAspect = Tc2DProcessingHelper.SheetMetalAspect;
                    var partSideFace = IsSideFaceOfPart(sheetMetalAspect, selectedFace);
                    //Process only if hovered face is a Side face of the part  
                    if (partSideFace)
                    {
                        //On side faces, we should't look for the opposite face of the Slit as this itself will be face with interior wall of the slit.
                        var ignoredFaces = new List<DesignFace>();
                        //Ignore Bend Faces
                        var bendFaces = sheetMetalAspect.Bends.SelectMany(b => b.Faces);
                        ignoredFaces.AddRange(bendFaces);
                        //Ignore Form Faces
                        var formFaces = sheetMetalAspect.Forms.SelectMany(f => f.Faces);
                        ignoredFaces.AddRange(formFaces);
                        //Get adjacent face and process only if adjacent face is not on the other side.
                        var faces =
                            selectedFace.AdjacentFaces.Where(
                                f => sheetMetalAspect.GetOppositeFace(f) != null && !ignoredFaces.Contains(f));
                        //Get Inner Loop(Contour) of the adjacent face
                        foreach (var face in faces)
                        {
                            // This picks the inner loop of the adjacent face that shares an edge
                            // with the hovered side face. That loop is the slit rim.
                            var loopWithEdge = face.Shape.Loops.Where(l => l.IsOuter == false)
                                .FirstOrDefault(
                                    l =>
                                        l.Edges.Any(
                                            e => selectedFace.Shape.Edges.Contains(e)));

                            if (loopWithEdge != null && loopWithEdge.Edges.Any(e => e.IsConcave == false))
                            {
                                var edges = loopWithEdge.Edges;
                                //Check whether Edges already have an attribute or not
                                //If Already added then sto(No further check required)
                                if (
                                    edges.Any(
                                        e =>
                                            TcReplaceThinSlitContourHelper.IsAttributeAlreadyAdded(
                                                face.Parent.GetDesignEdge(e), "Schlitzkontur")))
                                {
                                    hasThinSlit = true;
                                    break;
                                }
                                //Check whether it is valid contour or not
                                isSlit = IsValidThinSlitContour(edges, face, mViewModel.EnableRectangularContours, mViewModel.EnableOblongContours);
                                //Highlight only if valid contour
                                if (isSlit)
                                {
                                    //Store Edges and Top Face
                                    mEdgesToMark = edges;
                                    // topFace is set only in the 3D paths. If it is null, the
                                    // rendering below falls back to the 2D curve highlight.
                                    topFace = face;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A hovered face that is not a side face clears any stored target, so a
                        // click cannot mark a slit that was hovered earlier.
                        mEdgesToMark = null;
                        mCurves = null;
                    }
                }
            }
            //2D View
            //2D curves
            else if (preSelectedObj is IDesignCurve)
            {
                var selectedCurve = preSelectedObj.Master as DesignCurve;
                if (selectedCurve != null)
                {
                    List<DesignCurve> curvesOnPlane = null;
                    Plane plane = null;
                    //When Hovering Curve on a 2D Plane
                    var selectedCurvePlane = selectedCurve.Parent.Master as DatumPlane;
                    if (selectedCurvePlane != null)
                    {
                        plane = selectedCurvePlane.Shape.Geometry;
                        curvesOnPlane = selectedCurvePlane.Curves.ToList();
                    }
                    //When Hovering 2D Curve on Part Section
                    var section = selectedCurve.Parent.Master as Part;
                    if (section != null)
                    {
                        // Section curves have no plane of their own, so the active section plane
                        // of the window is used instead.
                        plane = Window.ActiveWindow.ActiveContext.SectionPlane;
                        curvesOnPlane = section.Curves.ToList();
                    }
                    // curvesOnPlane is never null here, because it is set in every branch that
                    // sets plane.
                    if (plane != null && curvesOnPlane.Any())
                    {
                        var connectedCurves =
                            Tc2DProcessingHelper.GetConnectedCurves(new List<DesignCurve> { selectedCurve },
                                curvesOnPlane).ToList();
                        //Highlight only if there is no Thinslit or concave edge which is already marked.
                        if (connectedCurves.Any(
                                c => c.TextAttributes.ContainsKey("Schlitzkontur")))
                        {
                            hasThinSlit = true;
                        }
                        if (!hasThinSlit)
                        {
                            // Only the shapes are validated; the design curves are kept so the
                            // attribute can be written on them.
                            var curves = connectedCurves.Select(c => c.Shape).ToList();
                            isSlit = IsValid2DThinSlit(curves, mViewModel.EnableRectangularContours, mViewModel.EnableOblongContours, plane);
                            if (isSlit)
                            {
                                mCurves = connectedCurves;
                            }
                        }
                    }
                }
            }
            //Reset when hovering other than 3D or 2D Curves
            else
            {
                mEdgesToMark = null;
                mCurves = null;
            }

            //Create Graphics if Highlight all option is not enabled else the indicators for slit contours are already displayed.
            if (!mViewModel.HighlightAllContours)
            {
                if (isSlit && !hasThinSlit)
                {
                    if (topFace != null)
                    {
                        HighlightThinSlits(topFace);
                    }
                    else
                    {
                        Highlight2DThinSlits();
                    }
                }
                else if (hasThinSlit)
                {
                    //If Thinslit contours or edges are already marked then show user text on the ray position
                    ShowDisplayTextOnCursor(cursorRay);
                }
                else
                {
                    // Hovering over something that is not a slit clears the stored target and any
                    // indicator.
                    ResetValues();
                }
            }
            else if(hasThinSlit)
            {
                    //If Thinslit contours or edges are already marked then show user text on the ray position
                    ShowDisplayTextOnCursor(cursorRay);               
            }
            else
            {
                Rendering = CreateFaceGraphic();
            }

            return base.OnMouseMove(cursorPos, cursorRay, button);
        }

        /// <summary>
        /// Checks if the face is a side face of the part
        /// </summary>
        /// <param name="sheetMetalAspect"></param>
        /// <param name="selectedFace"></param>
        /// <returns></returns>
        private static bool IsSideFaceOfPart(SheetMetalAspect sheetMetalAspect, DesignFace selectedFace)
        {
            var partSideFace = false;
            try
            {
                // A face with no opposite face is a side (thickness) face.
                partSideFace = sheetMetalAspect.GetOppositeFace(selectedFace) == null;
            }
            catch (ArgumentException)
            {
                //Code running for an Model Flatten As OPposite Faces are not defiend
            }
            return partSideFace;
        }

        /// <summary>
        /// Transform the curves to proper matrix and order points by X,Y,Z in order to find correct rectangle
        /// </summary>
        /// <param name="parallelCurvesSet"></param>
        /// <param name="mapping"></param>
        /// <returns></returns>
        private List<Point> GetParallelCurveEndPoints(List<TcParallelEdgesSet> parallelCurvesSet, Matrix mapping)
        {

            // This assumes the first parallel set has at least two curves. Callers only reach this
            // method when exactly one parallel set was found.
            var curve1 = parallelCurvesSet.ElementAt(0).ParallelCurves.ElementAt(0);
            var curve2 = parallelCurvesSet.ElementAt(0).ParallelCurves.ElementAt(1);
            var curveSegment1 =
                CurveSegment.Create(curve1.Geometry, curve1.Bounds).CreateTransformedCopy(mapping);
            var curveSegment2 =
                CurveSegment.Create(curve2.Geometry, curve2.Bounds).CreateTransformedCopy(mapping);
            var endPts =
                new List<Point>
                {
                    curveSegment1.StartPoint,
                    curveSegment1.EndPoint,
                    curveSegment2.StartPoint,
                    curveSegment2.EndPoint
                }.OrderBy(p => p.X).ThenBy(p => p.Y).ThenBy(p => p.Z);
            return endPts.ToList();
        }

        /// <summary>
        /// Used for the Faces of the 3D Entity
        /// </summary>
        /// <param name="topFace"></param>
        private void HighlightThinSlits(DesignFace topFace)
        {
            DeleteIndicator();
            // Side faces of the slit are highlighted rather than its rim edges. Old primitives are
            // cleared first so only one slit shows at a time.
            var sideFaces = TcReplaceThinSlitContourHelper.GetSideFaces(mEdgesToMark, topFace, Tc2DProcessingHelper.SheetMetalAspect).Cast<IDesignFace>().ToList();
            mPrimitives.AddRange(TcSpaceClaimUtils.CreatePrimitives(sideFaces.Select(f => f.Master)));
            Rendering = CreateFaceGraphic();
        }

        /// <summary>
        /// 2D hover of Curves
        /// </summary>
        private void Highlight2DThinSlits()
        {
            if (mCurves != null && mCurves.Any())
            {
                DeleteIndicator();
                foreach (var curve in mCurves)
                {
                    mPrimitives.Add(new TcPrimitive(CurvePrimitive.Create(CurveSegment.Create(curve.Shape.Geometry, curve.Shape.Bounds))));
                }
                Rendering = CreateFaceGraphic();
            }
        }
        
        /// <summary>
        /// Show user text when hovering over a Thin Slit Contour which has already been marked
        /// </summary>
        /// <param name="cursorRay"></param>
        private void ShowDisplayTextOnCursor(Line cursorRay)
        {
            var style = new GraphicStyle
            {
                FillColor = Color.WhiteSmoke,
                TextColor = Color.Black,
                LineWidth = 2
            };
            //Text Primitve
            var primitive = TextPrimitive.Create(CadViewResources.ThinSlitAlreadyMarked, LocationPoint.TopLeft,
                cursorRay.Origin,
                0, 0, new TextPadding(4));
            //Graphic
            var graphic = Graphic.Create(
                style,
                new List<Primitive> { primitive }, CreateFaceGraphic());
            Rendering = graphic;
        }

        /// <summary>
        /// In such cases when to delete existing indicator. 
        /// e.g when mouse is not hovering over slit contour then there shouldn't be any existing graphic but graphic remains at the same position till mouse hovers over this face again.
        /// </summary>
        private void DeleteIndicator()
        {
            // Both the primitive list and the rendering are cleared. Clearing only one would leave
            // a stale highlight that reappears or persists.
            mPrimitives.Clear();
            Rendering = null;
        }

        /// <summary>
        /// Checks if the edges form a valid Thin Slit Contour
        /// </summary>
        /// <param name="edges"></param>
        /// <param name="face"></param>
        /// <returns></returns>
        private bool IsValidThinSlitContour(ICollection<Edge> edges, DesignFace face, bool checkForRectangle, bool checkForOblong)
        {
            var isSlit = false;
            var edgesToCheck = new List<ITrimmedCurve>();
            edgesToCheck.AddRange(edges);
            //Base Case of Rectangle
            //Get curves that can form Rectangle or Parallel(Oblong) to each other
            if (checkForRectangle)
            {
                isSlit = CheckIfValidRectangularProfile(edgesToCheck);
            }
            // The oblong test runs only when the rectangle test failed or was disabled, so a
            // contour is never tested twice.
            if (checkForOblong && !isSlit)
            {
                var planeGeom = face.Shape.GetGeometry<Plane>();
                isSlit = CheckIfValidOblongProfile(edgesToCheck, planeGeom);
            }

            // Even a valid shape is kept only when the profile is a hole in the sheet-metal part.
            // For the 2D curve path this check is not done.
            if (isSlit)
            {
                isSlit = Tc2DProcessingUtility.IsProfileAHole(edges, face, Tc2DProcessingHelper.SheetMetalAspect);
            }
            return isSlit;
        }

        /// <summary>
        /// Used for 2D Curves
        /// </summary>
        /// <param name="curves"></param>
        /// <returns></returns>
        private bool IsValid2DThinSlit(ICollection<ITrimmedCurve> curves, bool checkForRectangle, bool checkForOblong, Plane mappingPlane)
        {
            var isSlit = false;
            //Base Case of Rectangle
            //Get curves that can form Rectangle or Parallel(Oblong) to each other
            if (checkForRectangle)
            {
                isSlit = CheckIfValidRectangularProfile(curves);
            }
            if (checkForOblong && !isSlit)
            {
                isSlit = CheckIfValidOblongProfile(curves, mappingPlane);
            }
            return isSlit;
        }

        /// <summary>
        /// Checks if profile is an Oblong Profile (One pair of parallel lines and circular edges with same radius)
        /// </summary>
        /// <param name="edges"></param>
        /// <param name="mappingPlane"></param>
        /// <returns></returns>
        private bool CheckIfValidOblongProfile(ICollection<ITrimmedCurve> edges, Plane mappingPlane)
        {
            var isOblong = false;
            //Only Check for oblong if not all edges are lines (Oblong Contours have circular edges)
            if (!edges.All(c => c.Geometry is Line))
            {
                var parallelCurvesSet = TcReplaceThinSlitContourHelper.FindParallelCurves(edges).ToList();
                // An oblong needs exactly one pair of parallel lines. Zero sets, or two or more,
                // mean it is not an oblong.
                if (parallelCurvesSet.Count == 1)
                {
                    var parllelCurves = new List<ITrimmedCurve>();

                    foreach (var set in parallelCurvesSet)
                    {
                        parllelCurves.AddRange(set.GetParallelEdges());
                    }
                    //If parallel curve which we found in above lines of code "if (parallelCurvesSet.Count == 1)" does not meet the contour maximum width then ignore this slit contour
                    isOblong = TcReplaceThinSlitContourHelper.IsContourMaximumWidthValid(parllelCurves, mViewModel.MaxWidth);
                    if (isOblong)
                    {
                        // Only circular edges outside the parallel pair are kept as the oblong's
                        // end arcs. If there are none, the contour is rejected below.
                        var remainingEdges = edges.Except(parllelCurves).Where(e => e.Geometry is Circle).ToList();
                        //If a Circular Edge(Just one circular edge should form a correct Oblong Slit Contour)
                        if (remainingEdges.Any())
                        {
                            //Check whether radius of both edges are same
                            isOblong = TcReplaceThinSlitContourHelper.AreCircularEdgesWithSameRadius(remainingEdges);

                            if (isOblong)
                            {
                                // The inverse of the plane's frame mapping takes world coordinates
                                // into the plane's local frame. The local XY then matches
                                // Plane.PlaneXY, so the arc and rectangle checks below run in 2D.
                                var mapping = Matrix.CreateMapping(mappingPlane.Frame);
                                mapping = mapping.Inverse;
                                var transformedEdges = remainingEdges.Select(
                                    c =>
                                        CurveSegment.Create(c.Geometry, c.Bounds)
                                            .CreateTransformedCopy(mapping));
                                //Transform the parallel curves to the same coordinate system as Curves of face for proper rectangle
                                var endPts = GetParallelCurveEndPoints(parallelCurvesSet, mapping);

                                var bBox = Box.Create(endPts);
                                // The temporary planar and wire bodies are built inside a write
                                // block. isOblong is captured by the lambda, so a false set inside
                                // it is what the method returns.
                                WriteBlock.ExecuteTask("CheckIntersection", () =>
                                {
                                    foreach (CurveSegment transformedCurve in transformedEdges)
                                    {
                                        var createdCircle = transformedCurve.Geometry as Circle;
                                        //Checking the center on Normal Projected Plane Whether that lies in the boundaries or not (Same as OSS)
                                        if (
                                            !TcReplaceThinSlitContourHelper.HasValidCenter(createdCircle.Frame.Origin,
                                                bBox, endPts))
                                        {
                                            isOblong = false;
                                            break;
                                        }

                                        // endPts is sorted by X, then Y, then Z, so First and Last
                                        // are opposite corners of the parallel pair. For example,
                                        // lines from (0,0) to (10,0) and from (0,2) to (10,2) give
                                        // the corners (0,0) and (10,2), so dx = 10 and dy = 2.
                                        var createdEndPoint = endPts.Last();
                                        var createdStartPoint = endPts.First();
                                        var dx = createdEndPoint.X - createdStartPoint.X;
                                        var dy = createdEndPoint.Y - createdStartPoint.Y;
                                        var createdMidPoint = Point.Create(0.5 * (createdStartPoint.X + createdEndPoint.X),
                                            0.5 * (createdStartPoint.Y + createdEndPoint.Y),
                                            0.5 * (createdStartPoint.Z + createdEndPoint.Z));
                                        //As the points are now in same left corner co-ordinate system as face curves
                                        var proj = Plane.PlaneXY.ProjectPoint(createdMidPoint);
                                        // The rectangle is centred on the midpoint of the two
                                        // corners. In that example the centre is (5,1) and the
                                        // size is 10 by 2.
                                        var rect = new RectangleProfile(Plane.PlaneXY, dx, dy,
                                            proj.Param, 0);
                                        var rectBody = Body.CreatePlanarBody(rect.Plane, rect.Boundary);
                                        var circleProj = Plane.PlaneXY.ProjectPoint(createdCircle.Frame.Origin);
                                        var circleBody =
                                            Body.CreateWireBody(
                                                CurveSegment.Create(
                                                    Circle.Create(
                                                        Frame.Create(
                                                        Point.Create(circleProj.Param.U, circleProj.Param.V, 0),
                                                            createdCircle.Frame.DirX, createdCircle.Frame.DirY),
                                                        createdCircle.Radius), transformedCurve.Bounds));
                                        var intersections = rectBody.GetIntersections(circleBody);
                                        //Circle should be partially intersecting the rectangle. If its fully lying inside the rectangle then ignore the slit contour(return false)
                                        if (intersections.Any())
                                        {
                                            // Only point contacts (zero-length intersection
                                            // segments) count as the arc touching the rectangle;
                                            // any overlap with real length rejects the contour.
                                            if (!intersections.Any(i => !TcAccuracy.EqualLengths(i.Segment.Length, 0)))
                                                continue;
                                        }
                                        // Reached when there are no intersections, which means the
                                        // arc lies fully inside or outside the rectangle, or when
                                        // some intersection has non-zero length. Either way the
                                        // contour is not an oblong.
                                        isOblong = false;
                                        break;
                                    }
                                });


                            }
                        }
                        else
                        {
                            isOblong = false;
                        }
                    }
                }
            }
            return isOblong;
        }

        /// <summary>
        /// Check Whether the Profile is Rectangular or Not
        /// </summary>
        /// <param name="edges"></param>
        /// <returns></returns>
        private bool CheckIfValidRectangularProfile(ICollection<ITrimmedCurve> edges)
        {
            //All edges have to be lines for a rectangular profile
            var isSlit = edges.All(c => c.Geometry is Line);
            if (isSlit)
            {
                var parallelCurvesSet = TcReplaceThinSlitContourHelper.FindParallelCurves(edges).ToList();
                //Condition for Rectangle - Find Parallel curves and check whether there are two pair of parallel edge sets or not
                if (parallelCurvesSet.Count == 2)
                {
                    var firstCurvesSet = parallelCurvesSet.ElementAt(0).ParallelCurves.ToList();
                    var secondCurvesSet = parallelCurvesSet.ElementAt(1).ParallelCurves.ToList();
                    //Each parallel sets should have 2 parallel edges
                    if (firstCurvesSet.Count == 2 && secondCurvesSet.Count == 2)
                    {
                        var firstParallelCurveSetFirstCurve = firstCurvesSet.First();
                        var secondParallelCurveSetFirstCurve = secondCurvesSet.First();
                        var first2DDir = firstParallelCurveSetFirstCurve.EndPoint -
                                         firstParallelCurveSetFirstCurve.StartPoint;
                        var second2DDir = secondParallelCurveSetFirstCurve.EndPoint -
                                          secondParallelCurveSetFirstCurve.StartPoint;
                        // Only the first curve of each set is compared. Within a set the curves
                        // are already parallel, so this covers all four sides.
                        isSlit = first2DDir.Direction.IsPerpendicular(second2DDir.Direction);
                        //If parallel curves does not meet the contour maximum width then ignore this slit contour
                        if (isSlit)
                        {
                            var parallelCurves = new List<ITrimmedCurve>();
                            parallelCurves.AddRange(firstCurvesSet);
                            parallelCurves.AddRange(secondCurvesSet);
                            isSlit = TcReplaceThinSlitContourHelper.IsContourMaximumWidthValid(parallelCurves,
                                mViewModel.MaxWidth);
                        }
                    }
                    else
                    {
                        isSlit = false;
                    }
                }
                else
                {
                    isSlit = false;
                }
            }
            return isSlit;
        }
        #region Property Changed

        //Property Changed event
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //Reset all values before highlighting
            ResetValues();
            var propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "EnableOblongContours":
                case "EnableRectangularContours":
                case "MaxWidth":
                case "HighlightAllContours":
                    //Highlight after resetting values
                    if (mViewModel.HighlightAllContours)
                    {
                        IdentifyAndCreateIndicatorsForThinSlitContours();
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Graphic Handling Code
        /// <summary>
        /// Craete Face Graphics for Graphic Rendering
        /// </summary>
        /// <returns></returns>
        private Graphic CreateFaceGraphic()
        {
            var graphic = Graphic.Create(
                new GraphicStyle
                {
                    FillColor = Color.Red,
                    IsSelectable = false,
                    EnableDepthBuffer = true,
                    LineColor = Color.Red,
                    LineWidth = 3
                }, mPrimitives.Select(p => p.Primitive).ToList());
            // Primitives are built in component coordinates. The active component's placement
            // moves them to where the component sits in the scene, and identity is used when there
            // is no non-empty component.
            graphic.Transform = Placement;//setting the graphic at correct position
            return graphic;
        }
        #endregion
    }
}
