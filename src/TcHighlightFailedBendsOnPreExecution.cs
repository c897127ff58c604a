/*
 * Before a problem task runs, this code takes the first CAD part among the selectable objects,
 * collects its failed bend edges and draws them as overlay graphics on a highlight tool that a
 * command activates. PreExecute calls HighlightFailedEntities, which does its work inside
 * TcKernel.Execute. When the part has failed edges, it activates the tool, has CreateGraphics
 * build one Graphic per edge, and sets the grouped result as the tool's Rendering. For each edge,
 * an application setting decides what is drawn: either the edge alone in a brown style, or the
 * edge plus a radius/angle label coloured by the sign of the bend angle. The view faces front and
 * no objects are offered for selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.AppFW.UserTaskFramework;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Units;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.CoreComponents.Constants;
using Valdano.DradaRio.ProcessDataModel.Visitor;
using Valdano.DradaRio.BoostDesign.Tools;
using Point = SpaceClaim.Api.V16.Geometry.Point;

namespace Valdano.DradaRio.BoostDesign
{
    public class TcHighlightFailedBendsOnPreExecution : TcProblemPreExecution
    {
        public override void PreExecute()
        {
            HighlightFailedEntities();
        }

        public override TeViewProjection Orientation { get { return TeViewProjection.Front; } }

        /// <summary>
        /// A new empty list is returned on each read, so nothing can be selected while this problem
        /// is shown.
        /// </summary>
        public override IEnumerable<TcPDMObject> SelectableObjects { get { return new List<TcPDMObject>(); } }

        private static Tool SetAndGetTool()
        {
            Command.GetCommand(TcNameConstants.FailedUnfoldHighlightCmd).Execute();
            // The `as` cast yields null if the tool active after the command is not a
            // TcFailedUnfoldHighlightTool.
            return Window.ActiveWindow.ActiveTool as TcFailedUnfoldHighlightTool;
        }

        /// <summary>
        /// Each of the three style getters builds a new GraphicStyle on every read. The styles
        /// differ only in line colour: green for up, red for down and brown for the general case.
        /// </summary>
        private static GraphicStyle HighlightStyleUp
        {
            get
            {
                return new GraphicStyle()
                {
                    EnableDepthBuffer = true,
                    LineColor = Color.Green,
                    LineWidth = 2f
                };
            }
        }

        private static GraphicStyle HighlightStyleDown
        {
            get
            {
                return new GraphicStyle()
                {
                    EnableDepthBuffer = true,
                    LineColor = Color.Red,
                    LineWidth = 2f
                };
            }
        }

        private static GraphicStyle HighlightStyleGeneral
        {
            get
            {
                return new GraphicStyle()
                {
                    EnableDepthBuffer = true,
                    LineColor = Color.SaddleBrown,
                    LineWidth = 2f
                };
            }
        }

        private static List<Graphic> CreateGraphics(IEnumerable<DesignEdge> designEdges)
        {
            var graphics = new List<Graphic>();

            foreach(var designEdge in designEdges)
            {
                double angle;
                double radius;
                // Angle and radius come from number attributes stored on the edge. Later, only the
                // sign of the angle picks the colour.
                designEdge.TryGetNumberAttribute("BEND_ANGLE", out angle);
                designEdge.TryGetNumberAttribute("BEND_RADIUS", out radius);

                var bendAngle = new TcAngle(angle);
                var bendRadius = new TcLength(radius);

                var start = designEdge.Shape.StartPoint;
                var end = designEdge.Shape.EndPoint;
                // This is the midpoint of the straight chord from start to end, not of the curve.
                // For example, start (0,0,0) and end (10,0,4) give (5,0,2), so on an arced edge
                // the label can sit off the curve.
                var mid = Point.Create(
                    (start.X + end.X) / 2.0,
                    (start.Y + end.Y) / 2.0,
                    (start.Z + end.Z) / 2.0);

                // The label is "R", then the radius in user units, then "/", then the angle in
                // user units, with spaces stripped from both. For example, if the conversions
                // return "2 mm" and "90 °", the label reads "R2mm/90°".
                var text = TextPrimitive.Create(
                    "R" + bendRadius.ConvertToUserUnit().Replace(" ", string.Empty) + "/" + bendAngle.ConvertToUserUnit().Replace(" ", String.Empty),
                    LocationPoint.Center,
                    mid,
                    0,
                    0,
                    TextPadding.Empty);

                // The edge is drawn from its underlying curve geometry, trimmed to the edge's
                // bounds, so only the edge's own span is shown.
                var edge = CurvePrimitive.Create(CurveSegment.Create(designEdge.Shape.Geometry, designEdge.Shape.Bounds));

                bool isHighlightInformationActivated;
                // The setting is read once per edge inside the loop. When it is on, the edge gets
                // its label and a colour from the angle sign; when it is off, only the curve is
                // drawn in the general style.
                TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().TryGetValue("HighlightFailedBendInformation", out isHighlightInformationActivated);

                if (isHighlightInformationActivated)
                {
                    // A negative angle selects the red down style, while zero or a positive angle
                    // selects the green up style. For example, -90 is red and 0 is green.
                    if (angle < 0)
                    {
                        graphics.Add(Graphic.Create(HighlightStyleDown, new List<Primitive>() { edge, text }));
                    }
                    else
                    {
                        graphics.Add(Graphic.Create(HighlightStyleUp, new List<Primitive>() { edge, text }));
                    }
                }
                else
                {
                    graphics.Add(Graphic.Create(HighlightStyleGeneral, new List<Primitive>() { edge }));
                }
            }

            return graphics;
        }

        private void HighlightFailedEntities()
        {
            // Only the first TcCADPart among the selectable objects is used. If there is none, the
            // kernel action below does nothing.
            var cadPart = ObjectProvider.GetSelectableObjects().OfType<TcCADPart>().FirstOrDefault();

            TcKernel.Execute("Highlight failed bends",
                () =>
                {
                    if (cadPart != null)
                    {
                        var edges = (TcSpaceClaimUtils.GetFailedBendEdges(cadPart.Component)).ToList();

                        // The highlight command runs only when failed edges exist, so a part
                        // without them leaves the active tool unchanged.
                        if (edges.Any())
                        {
                            var tool = SetAndGetTool();

                            var graphics = CreateGraphics(edges);
                            // Each child graphic keeps its own style. The group itself is created
                            // with the general style and has no primitives of its own.
                            var group = Graphic.Create(HighlightStyleGeneral, null, graphics);

                            tool.Rendering = group;
                        }
                    }
                });
        }
    }
}
