/*
 * Drives the add-in's 2D sheet-metal tools end to end inside the host. Each test builds geometry
 * in a fresh window with the TwoDToolsInput helpers and starts a tool by running its command
 * through the add-in fixture. It then acts as a user would, through preselection, clicks,
 * tool-guide buttons and options-panel commands. Results are read back from the document as text
 * attributes, new parts and components, or rendered primitives. Tool-guide and option commands are
 * reached by position, so the tests depend on the order of those buttons, and each test closes its
 * window at the end.
 */
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Xunit;
using static BoostDesign.Tests.TwoDToolsInput;

namespace BoostDesign.Tests
{
    /// <summary>
    /// All tests join the "AddIn" collection, so xUnit runs them one after another with one shared
    /// add-in fixture. They also share application settings, which is why a test that changes a
    /// setting sets it back.
    /// </summary>
    [Collection("AddIn")]
    public class TwoDToolsTests
    {
        /// <summary>
        /// Requests the collection's add-in fixture so it is set up before the tests run. Nothing
        /// is stored, since each test works in its own window.
        /// </summary>
        public TwoDToolsTests(TcAddInFixture addIn)
        {
        }

        /// <summary>
        /// For a total mark no PartialMarkLength attribute is expected, so the expected value is
        /// null. For a partial mark the stored text must parse back to 5.0.
        /// </summary>
        [Theory]
        [InlineData("Total mark", null)]
        [InlineData("Partial mark", 5.0)]
        public void MarkBendMarksTheClickedBendWithTheChosenOptionAndUnmarkRemovesIt(string option, double? partialLengthMm)
        {
            Window window = NewWindow();
            Bend bend = BentPart(window, "Bent");
            TcAddInFixture.Execute("MarkBendCmd");
            var tool = (TcMarkBendTool)window.ActiveTool;
            // A hover with no button lets the tool draw its highlight. One rendered primitive is
            // expected for each face of the bend.
            tool.MouseMove(System.Drawing.Point.Empty, Line.Create(Point.Origin, Direction.DirZ), System.Windows.Forms.MouseButtons.None);
            Assert.Equal(bend.Faces.Count(), tool.Rendering.Primitives.Count);

            // The third option command takes the mark kind as text, and the same string is
            // expected back in the MarkBend attribute.
            OptionCommands(tool)[2].EnterText(option);
            Click(tool, bend);
            Assert.True(bend.TryGetTextAttribute("MarkBend", out string mark));
            Assert.Equal(option, mark);
            Assert.Equal(partialLengthMm, bend.TryGetTextAttribute("PartialMarkLength", out string length) ? double.Parse(length) : (double?)null);

            // The second tool-guide button switches to unmarking, which hides the mark-kind
            // option. The next click on the same bend must remove both attributes.
            ToolGuide(tool, 1).Execute();
            Assert.False(OptionCommands(tool)[2].IsVisible);
            Click(tool, bend);
            Assert.False(bend.TryGetTextAttribute("MarkBend", out _) || bend.TryGetTextAttribute("PartialMarkLength", out _));
            window.Close();
        }

        // The bent part is the document's main part itself, so no component is active.
        [Fact]
        public void MarkBendMarksABendOfAMainPartWithoutComponents()
        {
            Window window = NewWindow();
            Part part = window.Document.MainPart;
            // This is the same geometry as BentPart builds, but made directly in the main part
            // instead of in a component part.
            PlanarFace(part, 0, 0, 0.1, 0.05);
            DesignFace bendFace = PlanarFace(part, 0.1, 0, 0.01, 0.05);
            part.MakeSheetMetal(0.002);
            Bend bend = part.SheetMetal.AddBend(new CylindricalBend(part, 0.002, System.Math.PI / 2, new[] { bendFace }));
            TcAddInFixture.Execute("MarkBendCmd");

            Click((TcMarkBendTool)window.ActiveTool, bend);
            Assert.True(bend.TryGetTextAttribute("MarkBend", out _));
            window.Close();
        }

        [Fact]
        public void LayoutAssistantCopiesTheSelectionExpandedByItsNeighboursToANamedPart()
        {
            Window window = NewWindow();
            Part main = window.Document.MainPart;
            // Two rectangles that do not touch. Only the first is selected, so the second must
            // stay out of the copied part.
            var first = Sketch(main, Rectangle(0, 0, 0.1, 0.05));
            Sketch(main, Rectangle(0.2, 0, 0.1, 0.05));
            TcAddInFixture.Execute("LayoutAssistantCmd");
            var tool = (TcLayoutAssistantTool)window.ActiveTool;

            // The first button starts selecting. The third runs after only the bottom edge
            // first[0] is selected, and the assertion below shows it adds the edges that touch it.
            ToolGuide(tool, 0).Execute();
            window.ActiveContext.Selection = new IDocObject[] { first[0] };
            ToolGuide(tool, 2).Execute();
            OptionCommands(tool)[2].EnterText("Bracket");
            ToolGuide(tool, 3).Execute();

            Part bracket = window.Document.Parts.Single(p => p.Name == "Bracket");
            // Curve i runs from corner i to corner i+1. The bottom edge starts at (0,0), the right
            // edge at (0.1,0) and the left edge at (0,0.05), which is also their order by Y and
            // then X. The top edge first[2] touches none of the selected edge's ends and is left
            // out.
            Assert.Equal(new[] { first[0], first[1], first[3] }.Select(c => c.Shape.StartPoint), bracket.Curves.Select(c => c.Shape.StartPoint).OrderBy(p => p.Y).ThenBy(p => p.X));
            // Besides being saved as a part, the copy is placed as a component of the main part.
            Assert.Contains(main.Components, c => c.Template == bracket);
            window.Close();
        }

        [Fact]
        public void LayoutAssistantReduceDropsTheBorderOfTheSelection()
        {
            Window window = NewWindow();
            // Three segments joined end to end along the X axis, so chain[1] touches both of the
            // other segments.
            var chain = Sketch(window.Document.MainPart, new ITrimmedCurve[]
            {
                CurveSegment.Create(Point.Create(0, 0, 0), Point.Create(0.1, 0, 0)),
                CurveSegment.Create(Point.Create(0.1, 0, 0), Point.Create(0.2, 0, 0)),
                CurveSegment.Create(Point.Create(0.2, 0, 0), Point.Create(0.3, 0, 0))
            });
            TcAddInFixture.Execute("LayoutAssistantCmd");
            var tool = (TcLayoutAssistantTool)window.ActiveTool;

            ToolGuide(tool, 0).Execute();
            // chain[1] lies on the border of this selection because it touches the unselected
            // chain[2], while chain[0] touches only chain[1].
            window.ActiveContext.Selection = new IDocObject[] { chain[0], chain[1] };
            ToolGuide(tool, 1).Execute();

            // After the reduce button, only the interior segment chain[0] remains selected.
            Assert.Equal(new IDocObject[] { chain[0] }, tool.DataContext.SelectedObjects);
            window.Close();
        }

        [Fact]
        public void LayoutAssistantSavesEachConnectedGroupToAPartOfItsOwnAndDeletesTheSource()
        {
            Window window = NewWindow();
            Part main = window.Document.MainPart;
            // Eight curves in two separate rectangles, with one edge of each selected.
            var first = Sketch(main, Rectangle(0, 0, 0.1, 0.05));
            var second = Sketch(main, Rectangle(0.2, 0, 0.1, 0.05));
            TcAddInFixture.Execute("LayoutAssistantCmd");
            Tool tool = window.ActiveTool;

            ToolGuide(tool, 0).Execute();
            window.ActiveContext.Selection = new IDocObject[] { first[0], second[0] };
            Command complete = ToolGuide(tool, 3);
            // The complete button is refreshed and must be disabled until the options below are
            // set.
            complete.Update();
            Assert.False(complete.IsEnabled);
            OptionCommands(tool)[5].Execute();
            OptionCommands(tool)[4].Execute();
            // Each selected edge lands in its own part, named after the default design name with a
            // running suffix.
            complete.Execute();

            Assert.Equal(new[] { 1, 1 }, new[] { "Design1_1", "Design1_2" }.Select(n => window.Document.Parts.Single(p => p.Name == n).Curves.Count));
            // 8 sketched curves minus the 2 moved out leaves 6, which shows the source curves were
            // deleted from the main part.
            Assert.Equal(6, main.Curves.Count);
            window.Close();
        }

        [Fact]
        public void ThickenUpMakesANewPartOfTheProfileExpandedFromACurve()
        {
            Window window = NewWindow();
            var curves = Sketch(window.Document.MainPart, Rectangle(0, 0, 0.1, 0.05));
            TcAddInFixture.Execute("ThickenUpCmd");
            var tool = (TcThickenUpTool)window.ActiveTool;

            // One edge of the rectangle is selected, and the profile is expected to grow to the
            // whole closed rectangle.
            window.ActiveContext.Selection = new IDocObject[] { curves[0] };
            ToolGuide(tool, 2).Execute();
            // The option is found by the start of its name because the full command name carries a
            // suffix.
            OptionCommands(tool).Single(c => c.Name.StartsWith("DEFINE_PART_CONVERT_TO_SHEETMETAL_CMD_")).Execute();
            ToolGuide(tool, 3).Execute();

            Part made = window.Document.Parts.Single(p => p.Name == "Design1_1");
            Assert.Equal(tool.DataContext.Thickness.Value, made.SheetMetal.Thickness);
            // The new body's edges must start at the four rectangle corners, compared after
            // sorting by X and then Y so edge order does not matter.
            Assert.Equal(curves.Select(c => c.Shape.StartPoint).OrderBy(p => p.X).ThenBy(p => p.Y), made.Bodies.Single().Shape.Edges.Select(e => e.StartPoint).OrderBy(p => p.X).ThenBy(p => p.Y));
            // With no material chosen, the first entry of the tool's material list is expected.
            Assert.Equal(tool.DataContext.Materials.First(), made.Material.Name);
            window.Close();
        }

        // An open surface of two faces (an L of the user's) is thickened to a sheet-metal part of the chosen thickness.
        [Fact]
        public void ThickenUpMakesASheetMetalPartOfAnOpenSurfaceOfSeveralFaces()
        {
            Window window = NewWindow();
            Part sheet = Part.Create(window.Document, "Sheet");
            Component.Create(window.Document.MainPart, sheet);
            var body = new SpaceClaim.Api.V16.Modeler.Body();
            // The edge along the X axis is shared by both faces, which joins them into one open
            // body folded at that edge.
            var fold = body.AddEdge(CurveSegment.Create(Point.Origin, Point.Create(0.05, 0, 0)));
            SpaceClaim.Api.V16.Modeler.Edge E(double x0, double y0, double z0, double x1, double y1, double z1) => body.AddEdge(CurveSegment.Create(Point.Create(x0, y0, z0), Point.Create(x1, y1, z1)));
            // One face is 0.05 by 0.03 in the XY plane, and the other is 0.05 by 0.02 in the ZX
            // plane.
            body.AddFace(Plane.PlaneXY, new[] { new[] { fold, E(0.05, 0, 0, 0.05, 0.03, 0), E(0.05, 0.03, 0, 0, 0.03, 0), E(0, 0.03, 0, 0, 0, 0) } });
            body.AddFace(Plane.PlaneZX, new[] { new[] { fold, E(0.05, 0, 0, 0.05, 0, 0.02), E(0.05, 0, 0.02, 0, 0, 0.02), E(0, 0, 0.02, 0, 0, 0) } });
            DesignBody l = DesignBody.Create(sheet, "Sheet", body);
            TcAddInFixture.Execute("ThickenUpCmd");
            var tool = (TcThickenUpTool)window.ActiveTool;

            // Only one face is selected. The result must still hold both faces, so the tool has to
            // take the whole connected surface.
            window.ActiveContext.Selection = new IDocObject[] { l.Faces.First() };
            ToolGuide(tool, 2).Execute();
            OptionCommands(tool).Single(c => c.Name.StartsWith("DEFINE_PART_OPTION_ENABLE_THICKENUP_CMD_")).Execute();
            ToolGuide(tool, 3).Execute();

            Part made = window.Document.Parts.Single(p => p.Name == "Design1_1");
            Assert.Equal(tool.DataContext.Thickness.Value, made.SheetMetal.Thickness);
            // The thickened part keeps one body with two faces, matching the two faces of the L.
            Assert.Equal(2, made.Bodies.Single().Faces.Count);
            window.Close();
        }

        [Fact]
        public void PartIdentificationMakesAComponentForEachClosedContour()
        {
            Window window = NewWindow();
            Part sheet = Part.Create(window.Document, "Sheet");
            Component.Create(window.Document.MainPart, sheet);
            DatumPlane plane = DatumPlane.Create(sheet, "Sketch", Plane.PlaneXY);
            // Two separate closed rectangles on a datum plane of the component part.
            Sketch(plane, Rectangle(0, 0, 0.1, 0.05));
            Sketch(plane, Rectangle(0.2, 0, 0.05, 0.05));
            TcAddInFixture.Execute("AutoIdentifyCmd");
            var tool = (TcPartIdentificationTool)window.ActiveTool;

            // A click anywhere must be accepted, and the tool reports true.
            Assert.True(tool.Click(System.Drawing.Point.Empty, Line.Create(Point.Origin, Direction.DirZ)));
            ToolGuide(tool, 0).Execute();

            // Each contour becomes a component whose part is named after the sheet part with a
            // running suffix.
            Assert.Equal(new[] { "Sheet_1", "Sheet_2" }, sheet.Components.Select(c => c.Template.Name).OrderBy(n => n));
            // Edges of bodies, loose curves and datum-plane curves are added together, so the
            // check holds whatever form the four-sided contour takes.
            Assert.All(sheet.Components, c => Assert.Equal(4, c.Template.Bodies.Sum(b => b.Shape.Edges.Count()) + c.Template.Curves.Count + c.Template.DatumPlanes.Sum(d => d.Curves.Count)));
            window.Close();
        }

        [Theory]
        [InlineData("UnionOperationOption", 0.31, 0.105)]
        [InlineData("IntersectionOperationOption", 0.03, 0.1)]
        [InlineData("ComplementOperationOption", 0.31, 0.1)]
        public void TwoDTemplateCombinesTheChosenTemplateWithTheSheetContourAsTheOptionSays(string option, double length, double maxX)
        {
            Window window = NewWindow();
            Part sheet = Part.Create(window.Document, "Sheet");
            Component.Create(window.Document.MainPart, sheet);
            DatumPlane plane = DatumPlane.Create(sheet, "Sketch", Plane.PlaneXY);
            Sketch(plane, Rectangle(0, 0, 0.1, 0.05));
            // A section plane at Z = 0 is set, the plane the sketch lies on.
            window.SceneContext.SectionPlane = Plane.PlaneXY;
            string folder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TwoDTemplate")).FullName;
            string file = System.IO.Path.Combine(folder, "twodtemplate.vlg");
            // The file dialog opens in the folder it was last left in.
            new TcFileDialogInitialDirectory(TcFileDialogInitialDirectory.TeFileType.ToolDrawingsVlg,
                TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>()) { InitialDirectory = folder }.Save();
            // The template is one outer contour of a 10 mm square, which is 0.01 in model units.
            System.IO.File.WriteAllText(file, "DRGEO 1\nUNIT mm\nCONTOUR OUTER\nLINE 0 0 10 0\nLINE 10 0 10 10\nLINE 10 10 0 10\nLINE 0 10 0 0\n");
            // Picks the file as if through the dialog. The opened tool's view model must report
            // that path.
            TcAddInFixture.ExecuteChoosingFiles("SelectVlgFileCmd", file);
            var tool = Assert.IsType<Tc2DTemplateTool>(window.ActiveTool);
            Assert.Equal(file, ((Tc2DTemplateToolViewModel)tool.DataContext).FilePath);

            // Chooses union, intersection or complement before the template is placed.
            TcAddInFixture.Execute(option);
            // Clicked far off the sheet, the template is not placed.
            tool.MouseDown(System.Drawing.Point.Empty, Line.Create(Point.Create(0.5, 0.5, 1), -Direction.DirZ), System.Windows.Forms.MouseButtons.Left);
            // The sheet's outline is unchanged at 2 × (0.1 + 0.05) = 0.3.
            Assert.Equal(0.3, plane.Curves.Sum(c => c.Shape.Length), 9);
            // The 10 mm square straddles the sheet's right edge.
            tool.MouseDown(System.Drawing.Point.Empty, Line.Create(Point.Create(0.095, 0.025, 1), -Direction.DirZ), System.Windows.Forms.MouseButtons.Left);

            // The expected values fit a square whose corner lands at (0.095, 0.025) and spans to x
            // = 0.105. Union adds the 0.005 overhang on two sides, giving 0.31 and a largest X of
            // 0.105. Intersection leaves 0.005 by 0.01, giving a perimeter of 0.03. Complement
            // cuts a notch that trades 0.01 of edge for 0.02, giving 0.31 and a largest X of 0.1.
            Assert.Equal(length, plane.Curves.Sum(c => c.Shape.Length), 9);
            Assert.Equal(maxX, plane.Curves.Max(c => System.Math.Max(c.Shape.StartPoint.X, c.Shape.EndPoint.X)), 9);
            window.Close();
        }

        [Fact]
        public void BendLineDefinitionMarksASelectedLoneLineAsBendLine()
        {
            Window window = NewWindow();
            Part main = window.Document.MainPart;
            Sketch(main, Rectangle(0, 0, 0.1, 0.05));
            // A vertical line across the rectangle whose ends touch no other curve's ends.
            DesignCurve line = Sketch(main, new ITrimmedCurve[] { CurveSegment.Create(Point.Create(0.05, 0, 0), Point.Create(0.05, 0.05, 0)) }).Single();
            TcAddInFixture.Execute("TwoDBendLineDefinitionCommand");
            Tool tool = window.ActiveTool;

            window.ActiveContext.Selection = new IDocObject[] { line };
            Command complete = ToolGuide(tool, 0);
            complete.Execute();

            // The line is marked with a BEND_LINE text attribute.
            Assert.True(line.TryGetTextAttribute("BEND_LINE", out _));
            complete.Update();
            // Once the line is marked, the same button must be disabled again.
            Assert.False(complete.IsEnabled);
            window.Close();
        }

        [Theory]
        [InlineData(0.0005, true)]
        [InlineData(0.002, false)]
        public void ReplaceThinSlitMarksTheClickedSlitContourOnlyWhenNarrowEnough(double slitWidth, bool marked)
        {
            Window window = NewWindow();
            DatumPlane plane = DatumPlane.Create(window.Document.MainPart, "Sketch", Plane.PlaneXY);
            Sketch(plane, Rectangle(0, 0, 0.1, 0.05));
            // A 20 mm long slit, 0.5 mm wide in the first case and 2 mm wide in the second.
            var slit = Sketch(plane, Rectangle(0.04, 0.02, 0.02, slitWidth));
            TcAddInFixture.Execute("ReplaceThinSlitCmd");
            Tool tool = window.ActiveTool;

            window.ActiveContext.Preselection = slit[0];
            // The hover lets the tool pick up the preselected slit before the click.
            tool.MouseMove(System.Drawing.Point.Empty, Line.Create(Point.Origin, Direction.DirZ), System.Windows.Forms.MouseButtons.None);
            Click(tool, slit[0]);

            // Either every curve of the slit contour carries the Schlitzkontur attribute or none
            // does.
            Assert.All(slit, c => Assert.Equal(marked, c.TryGetTextAttribute("Schlitzkontur", out _)));
            window.Close();
        }

        [Theory]
        [InlineData(0.1, 0)]
        [InlineData(0.12, 6)]
        public void GeometryCompareDrawsTheEdgesThatDiffer(double secondWidth, int differences)
        {
            Window window = NewWindow();
            DesignFace a = PlanarFace(window.Document.MainPart, 0, 0, 0.1, 0.05);
            // The second face is the same height, but its width is the same in one case and 20 mm
            // more in the other.
            DesignFace b = PlanarFace(window.Document.MainPart, 0.2, 0, secondWidth, 0.05);
            TcAddInFixture.Execute("TwoDCompareCmd");
            var tool = (Tc2DGeometryCompareTool)window.ActiveTool;

            Click(tool, a);
            // The first face is selected before the second click, as after the first pick.
            window.ActiveContext.Selection = new IDocObject[] { a };
            Click(tool, b);

            Graphic drawn = tool.Rendering.Graphics.Single();
            Assert.Equal(differences == 0 ? System.Drawing.Color.Green : System.Drawing.Color.Red, drawn.Style.LineColor);
            // Equal shapes are drawn in green with ten primitives. Differing shapes are drawn in
            // red with one primitive for each differing edge.
            Assert.Equal(differences == 0 ? 10 : differences, drawn.Primitives.Count);
            // The selection is cleared after the comparison.
            Assert.Empty(window.ActiveContext.Selection);
            window.Close();
        }

        [Fact]
        public void ReplaceThinSlitMarksAClickedOblongSlit()
        {
            Window window = NewWindow();
            DatumPlane plane = DatumPlane.Create(window.Document.MainPart, "Sketch", Plane.PlaneXY);
            Sketch(plane, Rectangle(0, 0, 0.1, 0.05));
            // A 20 mm slit, 0.8 mm wide, with half-circle ends instead of the square ends of the
            // rectangle slit.
            var slit = Sketch(plane, Oblong(0.04, 0.02, 0.02, 0.0008));
            TcAddInFixture.Execute("ReplaceThinSlitCmd");
            Tool tool = window.ActiveTool;

            window.ActiveContext.Preselection = slit[0];
            tool.MouseMove(System.Drawing.Point.Empty, Line.Create(Point.Origin, Direction.DirZ), System.Windows.Forms.MouseButtons.None);
            Click(tool, slit[0]);

            Assert.All(slit, c => Assert.True(c.TryGetTextAttribute("Schlitzkontur", out _)));
            window.Close();
        }

        [Fact]
        public void LayoutAssistantWorksOnTheSheetFacesOfADocumentWithBodiesAndSketches()
        {
            Window window = NewWindow();
            Part main = window.Document.MainPart;
            DesignFace face = PlanarFace(main, 0, 0, 0.1, 0.05);
            Sketch(main, Rectangle(0.2, 0, 0.1, 0.05));
            TcAddInFixture.Execute("LayoutAssistantCmd");
            var tool = Assert.IsType<TcLayoutAssistantTool>(window.ActiveTool);
            // With a body in the document, the tool uses its 3D view model.
            Assert.IsType<TcLayoutAssistant3DViewModel>(tool.DataContext);

            ToolGuide(tool, 0).Execute();
            window.ActiveContext.Selection = new IDocObject[] { face };
            OptionCommands(tool)[2].EnterText("Panel");
            ToolGuide(tool, 3).Execute();

            Part panel = window.Document.Parts.Single(p => p.Name == "Panel");
            // The new part holds one body with one face, whose edges start at the same points and
            // in the same order as the selected face's edges.
            Assert.Equal(face.Shape.Edges.Select(e => e.StartPoint), panel.Bodies.Single().Faces.Single().Shape.Edges.Select(e => e.StartPoint));
            window.Close();
        }

        [Fact]
        public void PartIdentificationOfSameShapesSavesThePartMirrored()
        {
            Window window = NewWindow();
            Part sheet = Part.Create(window.Document, "Sheet");
            Component.Create(window.Document.MainPart, sheet);
            var corners = new[] { Point.Create(0, 0, 0), Point.Create(0.1, 0, 0), Point.Create(0, 0.05, 0) }; // its right angle on the left
            Sketch(DatumPlane.Create(sheet, "Sketch", Plane.PlaneXY), corners.Select((p, i) => (ITrimmedCurve)CurveSegment.Create(p, corners[(i + 1) % 3])));
            var settings = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>();
            settings.SetValue("SheetMetal.Design.SavePartIdentificationToFAB", true); // as the user switches it on in the options
            TcAddInFixture.Execute("AutoIdentifyCmd");
            var tool = (TcPartIdentificationTool)window.ActiveTool;
            tool.Click(System.Drawing.Point.Empty, Line.Create(Point.Origin, Direction.DirZ));
            tool.DataContext.ExecutePartIdentification(TeTwoDimensionalPartExtractionMode.ProfilesWithSameGeometryShape); // no command offers this mode
            ToolGuide(tool, 0).Execute();
            // The setting is set back so the shared settings do not carry into the other tests.
            settings.SetValue("SheetMetal.Design.SavePartIdentificationToFAB", false);

            string file = "/tmp/" + sheet.Components.Single().Template.Name + ".geo"; // beside the document
            // The saved file is read back through the import API. It must hold one contour, of
            // which only the line elements are checked.
            var lines = TcImport.Create(new TcImportInput(file), null).SheetMetalModel.AllContours.Single().Elements.OfType<TcLineElement>().ToList();
            System.IO.File.Delete(file);
            // After mirroring, the corners are (0,0), (0.1,0) and (0.1,0.05), so the line starting
            // highest begins at the largest X.
            Assert.Equal(lines.Max(l => l.Start.X), lines.OrderBy(l => l.Start.Y).Last().Start.X); // its right angle on the right
            window.Close();
        }
    }
}
