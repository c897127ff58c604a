/*
 * Lets the user click planar faces and compares their 2D geometry. Each mouse-up first rebuilds
 * the view model's list from the window's face selection. It then toggles the face under the
 * cursor in or out of that list and passes the list to Tc2DCompareResult. Differing curves are
 * drawn in red; exactly two faces with no differences are drawn filled and outlined in green. The
 * view model is recreated each time the tool is enabled, and the drawn result stays in Rendering
 * until the next face click or Escape.
 */
using System;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Valdano.DradaRio.SpaceClaimInfra._2DGeometryCompare;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Helper.Resources;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    public class Tc2DGeometryCompareTool:Tool
    {
        #region Constructor

        public Tc2DGeometryCompareTool() : base(InteractionMode.Solid) { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the data context of the compare tool.
        /// </summary>
        public Tc2DGeometryCompareViewModel DataContext { get; private set; }

        #endregion

        #region Event handlers

        /// <summary>
        /// The data context is created here, so OnMouseUp depends on the tool having been enabled
        /// first; before that DataContext is null.
        /// </summary>
        protected override void OnEnable(bool enable)
        {
            if (enable)
            {
                OnActivated();
            }
            else
            {
                OnDeactivated();
            }
            base.OnEnable(enable);
        }

        protected override bool OnMouseUp(System.Drawing.Point cursorPos, Line cursorRay, MouseButtons button)
        {
            // Resyncing with the window's current face selection first means faces selected
            // outside this tool also take part in the comparison.
            DataContext.ClearSelectedObjects();
            DataContext.AddSelectedObjects(from docObject in Window.ActiveWindow.ActiveContext.Selection.OfType<IDesignFace>() select docObject);
            
            var preselectedObject = Window.ActiveWindow.ActiveContext.Preselection as IDesignFace;
            if (preselectedObject != null)
            {
                // The previous drawing and results are dropped before each new comparison, so
                // stale red or green graphics never mix with new ones.
                Rendering = null;
                DataContext.ClearComparisonResults();

                // Clicking a face that is already listed deselects it: with A and B listed,
                // clicking A leaves only B.
                if (DataContext.SelectedObjects.Contains(preselectedObject))
                {
                    DataContext.RemoveSelectedObjects(preselectedObject);
                }
                else
                {
                    DataContext.AddSelectedObjects(new List<IDocObject> {preselectedObject});
                }
                HighlightObjects();

                // A non-empty result is treated as the set of differing curves; an empty one as no
                // difference found.
                var res = new Tc2DCompareResult().Compare2DGeometry(DataContext.SelectedObjects).ToList();
                if (res.Any())
                {
                    DataContext.AddComparisonResults(res);
                    RenderDiff();
                }
                else
                {
                    var faces = DataContext.SelectedObjects.Where(obj=>obj is IDesignFace).ToList();
                    // The green drawing needs exactly two faces; with one or three matching faces
                    // nothing new is drawn and the faces just stay highlighted.
                    if (faces.Count == 2)
                    {
                        RenderIdenticalShapes(faces);
                    }
                }
            }
            else
            {
                // A click with no face under the cursor empties both the window selection and the
                // view model's list.
                Window.ActiveWindow.ActiveContext.Selection = null;
                DataContext.ClearSelectedObjects();
            }

            return true;
        }

        private void RenderIdenticalShapes(IEnumerable<IDocObject> docObjects)
        {
            var edges = new List<ITrimmedCurve>();

            foreach (var face in docObjects.OfType<IDesignFace>())
            {
                edges.AddRange(face.Edges.Select(ed => ed.Shape));
            }

            // Each face's plane and its edge curves form a Profile that is meshed into a planar
            // fill.
            var prims = docObjects.Select(docObject => docObject as IDesignFace)
                .Select(fc => new {fc, plane = fc.Shape.GetGeometry<Plane>()}).Select(a => new
                    {a, trimmedCurves = a.fc.Shape.Edges.Cast<ITrimmedCurve>().ToList()}).Select(
                        a => MeshPrimitive.CreatePlanar(new Profile(a.a.plane, a.trimmedCurves)))
                .Cast<Primitive>().ToList();


            // Edge curves are added after the fills so the outlines are drawn along with the
            // filled faces.
            prims.AddRange(edges.Select(ed => CurvePrimitive.Create(ed)).Cast<Primitive>().ToList());
            RenderSelection(EqualStyle, prims);
        }

        /// <summary>
        /// Drawing a result also clears both selections, so the next click starts a new comparison
        /// from an empty list.
        /// </summary>
        private void RenderSelection(GraphicStyle style, List<Primitive> primitives)
        {
            var selectionGraphics = new List<Graphic>();
            selectionGraphics.Add(Graphic.Create(style, primitives));
            Rendering = Graphic.Create(style, null, selectionGraphics); 
            Window.ActiveWindow.ActiveContext.Selection = null;
            DataContext.ClearSelectedObjects();
        }

        protected override bool OnKeyUp(System.Windows.Forms.Keys modifiers, System.Windows.Forms.Keys code)
        {
            // Escape only removes the drawing and leaves the view model's lists intact; other keys
            // return false so they are not consumed.
            if (code == System.Windows.Forms.Keys.Escape)
            {
                Rendering = null;
                return true;
            }
            return false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The getter builds a new style on each read.
        /// </summary>
        private static GraphicStyle DiffStyle
        {
            get
            {
                return new GraphicStyle
                {
                    LineColor = Color.Red,
                    FillColor = Color.Red,
                    TextColor = Color.DarkGray,
                    LineWidth = 3
                };
            }
        }

        private static GraphicStyle EqualStyle
        {
            get
            {
                return new GraphicStyle
                {
                    LineColor = Color.Green,
                    FillColor = Color.Green,
                    TextColor = Color.DarkGray,
                    LineWidth = 3
                };
            }
        }

        private void OnActivated()
        {
            InitializeDataContext();
            StatusText = DesignErrorsResources.M23311034;

            // The command's checked state mirrors whether this tool is active and is reset in
            // OnDeactivated.
            Command.GetCommand(TcNameConstants.TwoDCompareCmd).IsChecked = true;
        }

        private void OnDeactivated()
        {
            Command.GetCommand(TcNameConstants.TwoDCompareCmd).IsChecked = false;
        }

        private void InitializeDataContext()
        {
            DataContext = new Tc2DGeometryCompareViewModel();
        }

        /// <summary>
        /// Only faces from the list are pushed back to the window, and an empty list clears the
        /// selection.
        /// </summary>
        private void HighlightObjects()
        {
            if (DataContext.SelectedObjects.Any())
            {
                var faces = DataContext.SelectedObjects.OfType<IDesignFace>();
                Window.ActiveWindow.ActiveContext.Selection = faces.Cast<IDocObject>().ToList();
            }
            else
            {
                Window.ActiveWindow.ActiveContext.Selection = null;
            }
        }

        private void RenderDiff()
        {
            // Each difference curve becomes one curve primitive in the red drawing.
            var prims = DataContext.ComparisonDifferences.Select(CurvePrimitive.Create).Cast<Primitive>().ToList();
            RenderSelection(DiffStyle, prims);
        }

        #endregion
    }
}
