using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;

namespace BoostDesign.Tests
{
    /// <summary>Input for the 2D tool tests, made as a user makes it in the host: a saved document in a window, sketches, faces, bends; clicks on objects.</summary>
    internal static class TwoDToolsInput
    {
        public static Window NewWindow()
        {
            Document document = Document.Create();
            document.Path = "/tmp/twodtools.scdoc";
            return Window.Create(document);
        }

        public static List<ITrimmedCurve> Rectangle(double x, double y, double width, double height)
        {
            var corners = new[] { Point.Create(x, y, 0), Point.Create(x + width, y, 0), Point.Create(x + width, y + height, 0), Point.Create(x, y + height, 0) };
            return corners.Select((p, i) => (ITrimmedCurve)CurveSegment.Create(p, corners[(i + 1) % 4])).ToList();
        }

        // A slit with round ends: its two long sides joined by half circles.
        public static List<ITrimmedCurve> Oblong(double x, double y, double length, double width)
        {
            Circle End(double centreX) => Circle.Create(Frame.Create(Point.Create(centreX, y + width / 2, 0), Direction.DirX, Direction.DirY), width / 2);
            return new List<ITrimmedCurve>
            {
                CurveSegment.Create(Point.Create(x, y, 0), Point.Create(x + length, y, 0)),
                CurveSegment.Create(End(x + length), Interval.Create(-System.Math.PI / 2, System.Math.PI / 2)),
                CurveSegment.Create(Point.Create(x + length, y + width, 0), Point.Create(x, y + width, 0)),
                CurveSegment.Create(End(x), Interval.Create(System.Math.PI / 2, 3 * System.Math.PI / 2))
            };
        }

        public static List<DesignCurve> Sketch(IDesignCurveParent parent, IEnumerable<ITrimmedCurve> curves) =>
            curves.Select(c => parent is DatumPlane plane ? DesignCurve.Create(plane, c) : DesignCurve.Create((Part)parent, c)).ToList();

        public static DesignFace PlanarFace(Part part, double x, double y, double width, double height) =>
            DesignBody.Create(part, "Sheet", Body.CreatePlanarBody(Plane.Create(Frame.Create(Point.Create(x, y, 0), Direction.DirX, Direction.DirY)), Rectangle(x, y, width, height))).Faces.Single();

        // A sheet-metal part in a component of the main part, with one bend on a face of its own.
        public static Bend BentPart(Window window, string name)
        {
            Part part = Part.Create(window.Document, name);
            Component.Create(window.Document.MainPart, part);
            PlanarFace(part, 0, 0, 0.1, 0.05);
            DesignFace bendFace = PlanarFace(part, 0.1, 0, 0.01, 0.05);
            part.MakeSheetMetal(0.002);
            return part.SheetMetal.AddBend(new CylindricalBend(part, 0.002, System.Math.PI / 2, new[] { bendFace }));
        }

        public static bool Click(Tool tool, IDocObject docObject)
        {
            tool.Window.ActiveContext.Preselection = docObject;
            return tool.MouseUp(System.Drawing.Point.Empty, Line.Create(Point.Origin, Direction.DirZ), MouseButtons.Left);
        }

        // The tool's option commands in the order its options panel lists them.
        public static List<Command> OptionCommands(Tool tool) =>
            XElement.Parse(tool.OptionsXml).Descendants().Select(e => (string)e.Attribute("command")).Where(n => n != null).Select(Command.GetCommand).ToList();

        public static Command ToolGuide(Tool tool, int index) => tool.ToolGuideLayout.Buttons[index].Value;
    }
}
