using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework;

namespace BoostDesign.Tests
{
    /// <summary>Input for the DfM tests, made as a user makes it in the host: a document in a window with a sheet-metal part and its bends.</summary>
    internal static class DfMInput
    {
        public static Window NewWindow() => Window.Create(Document.Create());

        public static List<ITrimmedCurve> Rectangle(double x, double width, double depth, double z = 0)
        {
            var corners = new[] { Point.Create(x, 0, z), Point.Create(x + width, 0, z), Point.Create(x + width, depth, z), Point.Create(x, depth, z) };
            return corners.Select((p, i) => (ITrimmedCurve)CurveSegment.Create(p, corners[(i + 1) % 4])).ToList();
        }

        // A face facing +Z (or -Z when down) at height z.
        public static DesignFace PlanarFace(Part part, double x, double width, double depth, double z = 0, bool down = false)
        {
            Frame frame = down ? Frame.Create(Point.Create(x, 0, z), Direction.DirY, Direction.DirX) : Frame.Create(Point.Create(x, 0, z), Direction.DirX, Direction.DirY);
            return DesignBody.Create(part, "Sheet", Body.CreatePlanarBody(Plane.Create(frame), Rectangle(x, width, depth, z))).Faces.Single();
        }

        // A form on the sheet (z = 0) at x: its face raised 3 mm, up or down.
        public static SheetMetalForm Form(Part part, double x, bool down)
        {
            PlanarFace(part, x, 0.01, 0.01, down ? -0.003 : 0.003, down);
            return part.SheetMetal.AddForm(new SheetMetalForm(part, new Profile(Plane.PlaneXY, Rectangle(x - 0.001, 0.012, 0.012)), null, null));
        }

        // A sheet-metal part in a component of the main part: a flange, then one bend face (1 cm wide, `depth` long) at each x given.
        public static Part BentPart(Window window, string name, double thickness, double innerRadius, double depth = 0.05, params double[] bendsAt)
        {
            Part part = Part.Create(window.Document, name);
            Component.Create(window.Document.MainPart, part);
            PlanarFace(part, -0.1, 0.1, depth);
            part.MakeSheetMetal(thickness);
            foreach (double x in bendsAt.DefaultIfEmpty(0))
            {
                part.SheetMetal.AddBend(new CylindricalBend(part, innerRadius, System.Math.PI / 2, new[] { PlanarFace(part, x, 0.01, depth) }));
            }

            return part;
        }

        // A sheet-metal part with forms (3 mm up, 2 cm apart on its 10 cm flange) made before its one bend.
        public static Part FormedPart(Window window, int forms)
        {
            Part part = Part.Create(window.Document, "Part");
            Component.Create(window.Document.MainPart, part);
            PlanarFace(part, -0.1, 0.1, 0.05);
            part.MakeSheetMetal(0.002);
            for (int i = 0; i < forms; i++)
            {
                Form(part, -0.09 + 0.02 * i, false);
            }

            part.SheetMetal.AddBend(new CylindricalBend(part, 0.002, System.Math.PI / 2, new[] { PlanarFace(part, 0, 0.01, 0.05) }));
            return part;
        }

        // A sheet-metal part of one body: a 5 cm flange, a bend face 1 cm wide, then a flange `flange` long, all `depth` deep and
        // joined at shared edges, with the sheet's side face (one thickness high) at the bend's end if asked; the bend's inner
        // radius is the thickness, its tools as the user fixed them, if given.
        public static Part FlangedPart(Window window, double flange, string upperToolType = null, string lowerToolType = null,
            double thickness = 0.002, double depth = 0.05, bool sideFace = false)
        {
            Part part = Part.Create(window.Document, "Part");
            Component.Create(window.Document.MainPart, part);
            var body = new Body();
            double[] xs = { -0.05, 0, 0.01, 0.01 + flange };
            Edge[] across = xs.Select(x => body.AddEdge(CurveSegment.Create(Point.Create(x, 0, 0), Point.Create(x, depth, 0)))).ToArray();
            for (int i = 0; i < 3; i++)
            {
                Edge along(double y, double z = 0) => body.AddEdge(CurveSegment.Create(Point.Create(xs[i], y, z), Point.Create(xs[i + 1], y, z)));
                Edge end = along(0);
                body.AddFace(Plane.PlaneXY, new[] { new[] { end, across[i + 1], along(depth), across[i] } });
                if (i == 1 && sideFace)
                {
                    Edge down(double x) => body.AddEdge(CurveSegment.Create(Point.Create(x, 0, 0), Point.Create(x, 0, -thickness)));
                    body.AddFace(Plane.Create(Frame.Create(Point.Origin, Direction.DirX, Direction.DirZ)), new[] { new[] { end, down(xs[2]), along(0, -thickness), down(xs[1]) } });
                }
            }

            DesignBody sheet = DesignBody.Create(part, "Sheet", body);
            part.MakeSheetMetal(thickness);
            var bend = new CylindricalBend(part, thickness, System.Math.PI / 2, new[] { sheet.Faces.ElementAt(1) });
            if (upperToolType != null)
            {
                bend.SetTextAttribute("UPPER_TOOL_TYPE", upperToolType);
            }

            if (lowerToolType != null)
            {
                bend.SetTextAttribute("LOWER_TOOL_TYPE", lowerToolType);
            }

            part.SheetMetal.AddBend(bend);
            return part;
        }

        // The problems the DfM rules hang on the part's DfM node.
        public static IList<TcProblem> Problems(Window window)
        {
            var pdm = (TcPDMManager)Session(window).WorkflowController.PDMManager;
            return pdm.GetProblems(pdm.Objects.OfType<TcDFMRulesObject>().SingleOrDefault()).OfType<TcProblem>().ToList();
        }

        public static IEnumerable<string> ProblemIds(Window window) => Problems(window).Select(p => p.ProblemId.TaskTypeID);

        // The user picks the newest problem of the type in the information panel.
        public static void Pick(string problemId)
        {
            var generator = (TcUserTaskGenerator)TcComponentRegistry.Instance.GetRegisteredComponent<TiUserTaskGenerator>();
            generator.Show(generator.Problems.Last(t => t.TaskInfo.TaskTypeIdentification.TaskTypeID == problemId));
        }

        public static TcDataSessionBase Session(Window window)
        {
            TiDocument document = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().GetDocument(window.Document);
            return (TcDataSessionBase)TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().GetDataSession(document.Uri);
        }
    }
}
