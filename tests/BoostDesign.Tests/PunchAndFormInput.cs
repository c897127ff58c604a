using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;

namespace BoostDesign.Tests
{
    /// <summary>Input made through the host stand-in: a flat sheet (top face at z = thickness, 2 mm unless given), with a round hole
    /// of the given radius at its centre if any, in a component of a new window's document.</summary>
    public sealed class PunchAndFormInput
    {
        public const double Width = 0.1, Height = 0.06, Thickness = 0.002;

        private readonly double mThickness;

        public PunchAndFormInput(double hole = 0, double thickness = Thickness)
        {
            mThickness = thickness;
            Document = Document.Create();
            Part = Part.Create(Document, "Sheet");
            var body = new Body();
            var top = Plane.Create(Frame.Create(Point.Create(0, 0, thickness), Direction.DirX, Direction.DirY));
            var corners = new[] { Point.Create(0, 0, 0), Point.Create(Width, 0, 0), Point.Create(Width, Height, 0), Point.Create(0, Height, 0) };
            var topEdges = Edges(body, corners, thickness);
            var bottomEdges = Edges(body, corners, 0);
            var topLoops = new List<List<Edge>> { topEdges };
            if (hole > 0)
            {
                var centre = Frame.Create(Point.Create(Width / 2, Height / 2, thickness), Direction.DirX, Direction.DirY);
                topLoops.Add(new List<Edge> { body.AddEdge(CurveSegment.Create(Circle.Create(centre, hole))) });
            }

            body.AddFace(top, topLoops);
            body.AddFace(Plane.Create(Frame.Create(Point.Origin, Direction.DirX, -Direction.DirY)), new[] { bottomEdges });
            DesignBody = DesignBody.Create(Part, "Sheet", body);
            Part.ConvertToSheetMetal();
            Component.Create(Document.MainPart, Part);
            Window = Window.Create(Document);
            Window.SceneContext.SectionPlane = top;
        }

        public Document Document { get; }
        public Part Part { get; }
        public DesignBody DesignBody { get; }
        public Window Window { get; }
        public DesignFace Top => DesignBody.Faces.First(f => f.Shape.Geometry is Plane p && p.Frame.Origin.Z > 0);

        // The ray a user's click at (x, y) of the top face sends into the model.
        public static Line Ray(double x, double y) => Line.Create(Point.Create(x, y, 1), -Direction.DirZ);

        public void Close() => Document.Close();

        // A round cup the user formed into the sheet: its top face lies height above the sheet, its profile is the rim circle on the sheet.
        public SheetMetalForm AddCup(double x, double y, double radius, double height, string punchFormType) =>
            AddForm(x, y, frame => new[] { CurveSegment.Create(Circle.Create(frame, radius)) }, height, punchFormType);

        // A rectangular form (a louver) length x width, its face height above the sheet (below for a negative height).
        public SheetMetalForm AddLouver(double x, double y, double length, double width, double height, string punchFormType) =>
            AddForm(x, y, frame => Enumerable.Range(0, 4).Select(i => CurveSegment.Create(Corner(frame, i, length, width), Corner(frame, i + 1, length, width))), height, punchFormType);

        private SheetMetalForm AddForm(double x, double y, Func<Frame, IEnumerable<ITrimmedCurve>> outline, double height, string punchFormType)
        {
            var top = Plane.Create(Frame.Create(Point.Create(x, y, mThickness + height), Direction.DirX, Direction.DirY));
            var face = DesignBody.Create(Part, "Cup", Body.CreatePlanarBody(top, outline(top.Frame))).Faces.Single();
            var plane = Plane.Create(Frame.Create(Point.Create(x, y, mThickness), Direction.DirX, Direction.DirY));
            var form = new SheetMetalForm(Part, new Profile(plane, outline(plane.Frame)), Top, new[] { face });
            form.SetTextAttribute("PUNCH_FORM_TYPE", punchFormType);
            Part.SheetMetal.AddForm(form);
            return form;
        }

        // The corners of a rectangle about the frame's origin, counter-clockwise.
        private static Point Corner(Frame frame, int i, double length, double width) =>
            frame.Origin + frame.DirX * ((i % 4 == 1 || i % 4 == 2 ? 0.5 : -0.5) * length) + frame.DirY * ((i % 4 < 2 ? -0.5 : 0.5) * width);

        private static List<Edge> Edges(Body body, Point[] corners, double z) =>
            Enumerable.Range(0, 4).Select(i => body.AddEdge(CurveSegment.Create(Lift(corners[i], z), Lift(corners[(i + 1) % 4], z)))).ToList();

        private static Point Lift(Point p, double z) => Point.Create(p.X, p.Y, z);
    }
}
