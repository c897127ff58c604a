using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.SystemFW;

namespace BoostDesign.Tests
{
    /// <summary>A sheet-metal part made as a user makes it in the host: a document in a window, a part with two flanges and a bend.</summary>
    internal static class SheetMetalPartInput
    {
        public static Window NewWindow() => Window.Create(Document.Create());

        public static DesignFace Flange(Part part, double x, double width)
        {
            var corners = new[] { Point.Create(x, 0, 0), Point.Create(x + width, 0, 0), Point.Create(x + width, 0.05, 0), Point.Create(x, 0.05, 0) };
            var boundary = corners.Select((p, i) => (ITrimmedCurve)CurveSegment.Create(p, corners[(i + 1) % 4])).ToList();
            return DesignBody.Create(part, "Flange", Body.CreatePlanarBody(Plane.Create(Frame.Create(corners[0], Direction.DirX, Direction.DirY)), boundary)).Faces.Single();
        }

        // A closed wedge of the user's (a solid): four triangular faces joined at their edges, no two of them parallel.
        public static void Wedge(Part part)
        {
            var corners = new[] { Point.Origin, Point.Create(0.05, 0, 0), Point.Create(0, 0.03, 0), Point.Create(0, 0, 0.02) };
            var body = new Body();
            var edges = new System.Collections.Generic.Dictionary<int, Edge>();
            Edge E(int a, int b) => edges.TryGetValue(a * 4 + b, out Edge e) || edges.TryGetValue(b * 4 + a, out e) ? e : edges[a * 4 + b] = body.AddEdge(CurveSegment.Create(corners[a], corners[b]));
            foreach (var t in new[] { new[] { 0, 1, 2 }, new[] { 0, 1, 3 }, new[] { 0, 2, 3 }, new[] { 1, 2, 3 } })
            {
                var plane = Plane.Create(Frame.Create(corners[t[0]], (corners[t[1]] - corners[t[0]]).Direction, (corners[t[2]] - corners[t[0]]).Direction));
                body.AddFace(plane, new[] { new[] { E(t[0], t[1]), E(t[1], t[2]), E(t[2], t[0]) } });
            }

            DesignBody.Create(part, "Wedge", body);
        }

        // A sheet-metal part in a component of the window's main part: two flanges joined by one bend.
        public static Part BentPart(Window window, string name, double thickness = 0.002, double radius = 0.002, bool cup = false)
        {
            Part part = Part.Create(window.Document, name);
            Component.Create(window.Document.MainPart, part);
            Flange(part, 0, 0.1);
            DesignFace bendFace = Flange(part, 0.1, 0.01);
            Flange(part, 0.11, 0.05);
            part.MakeSheetMetal(thickness);
            if (cup)
                Cup(part);
            part.SheetMetal.AddBend(new CylindricalBend(part, radius, System.Math.PI / 2, new[] { bendFace }));
            return part;
        }

        // The first flange's other side, 2 mm under it, as the host pairs the two sides of a sheet.
        public static DesignFace Underside(Part part)
        {
            DesignFace top = part.Bodies.First().Faces.Single();
            var corners = new[] { Point.Create(0, 0, -0.002), Point.Create(0, 0.05, -0.002), Point.Create(0.1, 0.05, -0.002), Point.Create(0.1, 0, -0.002) };
            var boundary = corners.Select((p, i) => (ITrimmedCurve)CurveSegment.Create(p, corners[(i + 1) % 4])).ToList();
            DesignFace bottom = DesignBody.Create(part, "Flange", Body.CreatePlanarBody(Plane.Create(Frame.Create(corners[0], Direction.DirY, Direction.DirX)), boundary)).Faces.Single();
            part.SheetMetal.SetOppositeFaces(top, bottom);
            return bottom;
        }

        // A round cup (radius 5 mm, 3 mm high) the user formed into the part's first flange.
        private static void Cup(Part part)
        {
            var top = Plane.Create(Frame.Create(Point.Create(0.05, 0.025, 0.003), Direction.DirX, Direction.DirY));
            var cup = DesignBody.Create(part, "Cup", Body.CreatePlanarBody(top, new[] { CurveSegment.Create(Circle.Create(top.Frame, 0.005)) })).Faces.Single();
            var plane = Plane.Create(Frame.Create(Point.Create(0.05, 0.025, 0), Direction.DirX, Direction.DirY));
            var flange = part.Bodies.First().Faces.Single();
            var form = new SheetMetalForm(part, new Profile(plane, new[] { CurveSegment.Create(Circle.Create(plane.Frame, 0.005)) }), flange, new[] { cup });
            part.SheetMetal.AddForm(form);
        }

        // A 2D form as the punch tool draws it on the first flange: a rim circle tagged with the form tool.
        public static void TwoDForm(Part part, string toolId)
        {
            var rim = Circle.Create(Frame.Create(Point.Create(0.05, 0.025, 0), Direction.DirX, Direction.DirY), 0.004);
            DesignCurve.Create(part, CurveSegment.Create(rim)).SetTextAttribute(Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.TcModelerPart.FormProfileAttribute, toolId);
        }

        // A sheet-metal part of one body, faces joined at shared edges: a 5 cm square flange with a bend on its right side
        // and one on its front side, each turning a flange 4 cm up. The right flange reaches 3 cm in front of the square and
        // the front flange 5 cm right of it, so laid flat the two cover the same corner.
        public static Part CornerPart(Window window)
        {
            Part part = Part.Create(window.Document, "Corner");
            Component.Create(window.Document.MainPart, part);
            var body = new Body();
            var edges = new System.Collections.Generic.Dictionary<string, Edge>();
            Edge E(double[] a, double[] b)
            {
                string key = string.Join(",", a) + "|" + string.Join(",", b), back = string.Join(",", b) + "|" + string.Join(",", a);
                return edges.TryGetValue(key, out Edge e) || edges.TryGetValue(back, out e) ? e
                    : edges[key] = body.AddEdge(CurveSegment.Create(Point.Create(a[0], a[1], a[2]), Point.Create(b[0], b[1], b[2])));
            }
            void Face(Plane plane, params double[][] corners) => body.AddFace(plane, new[] { corners.Select((c, i) => E(c, corners[(i + 1) % corners.Length])).ToList() });
            Face(Plane.PlaneXY, new[] { 0, 0, 0.0 }, new[] { 0.05, 0, 0.0 }, new[] { 0.05, 0.05, 0.0 }, new[] { 0, 0.05, 0.0 });
            Face(Plane.PlaneXY, new[] { 0.05, 0, 0.0 }, new[] { 0.06, 0, 0.0 }, new[] { 0.06, 0.05, 0.0 }, new[] { 0.05, 0.05, 0.0 });
            Face(Plane.Create(Frame.Create(Point.Create(0.06, 0, 0), Direction.DirY, Direction.DirZ)),
                new[] { 0.06, 0, 0.0 }, new[] { 0.06, 0.05, 0.0 }, new[] { 0.06, 0.05, 0.04 }, new[] { 0.06, -0.03, 0.04 }, new[] { 0.06, -0.03, 0.0 });
            Face(Plane.PlaneXY, new[] { 0, -0.01, 0.0 }, new[] { 0.05, -0.01, 0.0 }, new[] { 0.05, 0, 0.0 }, new[] { 0, 0, 0.0 });
            Face(Plane.Create(Frame.Create(Point.Create(0, -0.01, 0), Direction.DirX, Direction.DirZ)),
                new[] { 0, -0.01, 0.0 }, new[] { 0.05, -0.01, 0.0 }, new[] { 0.1, -0.01, 0.0 }, new[] { 0.1, -0.01, 0.04 }, new[] { 0, -0.01, 0.04 });
            DesignBody sheet = DesignBody.Create(part, "Sheet", body);
            part.MakeSheetMetal(0.002);
            part.SheetMetal.AddBend(new CylindricalBend(part, 0.002, System.Math.PI / 2, new[] { sheet.Faces.ElementAt(1) }));
            part.SheetMetal.AddBend(new CylindricalBend(part, 0.002, System.Math.PI / 2, new[] { sheet.Faces.ElementAt(3) }));
            return part;
        }

        // The data session the platform starts for the window's document (the active window's).
        public static TiDataSession Session(Window window) => TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;

        // A U-channel of the user's own in a component of the window's main part: web 60 x 40 mm, legs 30 and 25 mm, sheet
        // 1.5 mm, two 90-degree bends of inner radius 2.5 mm. The host records the user's change at its end (a check point).
        public static Part UChannel(Window window)
        {
            Part part = Part.Create(window.Document, "Channel");
            Component.Create(window.Document.MainPart, part);
            double arc = 0.0025 * System.Math.PI / 2;
            Strip(part, 0, 0.03);
            DesignFace first = Strip(part, 0.03, arc);
            Strip(part, 0.03 + arc, 0.06);
            DesignFace second = Strip(part, 0.09 + arc, arc);
            Strip(part, 0.09 + 2 * arc, 0.025);
            part.MakeSheetMetal(0.0015);
            part.SheetMetal.AddBend(new CylindricalBend(part, 0.0025, System.Math.PI / 2, new[] { first }));
            part.SheetMetal.AddBend(new CylindricalBend(part, 0.0025, System.Math.PI / 2, new[] { second }));
            TcComponentRegistry.Instance.GetRegisteredComponent<Valdano.DradaRio.UndoRedoClientFramework.TiUndoRedoClientManager>().CreateCheckPoint("Channel");
            return part;
        }

        private static DesignFace Strip(Part part, double x, double width)
        {
            var corners = new[] { Point.Create(x, 0, 0), Point.Create(x + width, 0, 0), Point.Create(x + width, 0.04, 0), Point.Create(x, 0.04, 0) };
            var boundary = corners.Select((p, i) => (ITrimmedCurve)CurveSegment.Create(p, corners[(i + 1) % 4])).ToList();
            return DesignBody.Create(part, "Flange", Body.CreatePlanarBody(Plane.Create(Frame.Create(corners[0], Direction.DirX, Direction.DirY)), boundary)).Faces.Single();
        }
    }
}
