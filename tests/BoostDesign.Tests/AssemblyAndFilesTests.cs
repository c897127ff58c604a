/*
 * Tests that drive the add-in's commands against geometry built in code and check the parts,
 * files, data-model objects and status messages they leave behind. xUnit makes a new instance for
 * each test, so each test gets its own temp folder, a snapshot of the documents open before it,
 * and a list of the status messages reported while it runs. The constructor creates the folder and
 * subscribes to the status event. Dispose unsubscribes, closes every document opened since the
 * snapshot, and deletes the folder. The helpers build windows, panel assemblies, two-faced sheets
 * and outlines, and two nested subclasses run licence-guarded commands directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.StartupComponent;
using Valdano.DradaRio.BoostDesign;
using Valdano.DradaRio.BoostDesign.Commands;
using Valdano.DradaRio.BoostDesign.GeoExport;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Xunit;
using Point = SpaceClaim.Api.V16.Geometry.Point;

namespace BoostDesign.Tests
{
    /// <summary>
    /// Tests in this collection share the fixture type the constructor takes; the fixture parameter
    /// is not used in the body.
    /// </summary>
    [Collection("AddIn")]
    public class AssemblyAndFilesTests : IDisposable
    {
        /// <summary>
        /// A 40 x 20 mm outer rectangle with a 4 mm radius circle at its middle, 2 mm thick;
        /// imported into the host in metres this gives four lines of 0.04, 0.02, 0.04 and 0.02 and
        /// a circle of 2π·0.004.
        /// </summary>
        private const string BracketGeo = "DRGEO 1\nUNIT mm\nTHICKNESS 2\nCONTOUR OUTER\nLINE 0 0 40 0\nLINE 40 0 40 20\nLINE 40 20 0 20\nLINE 0 20 0 0\nCONTOUR INNER\nCIRCLE 20 10 4\n";
        /// <summary>
        /// The "N" format gives 32 hex digits and no hyphens, so each test instance writes to a
        /// folder no other instance uses.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "AssemblyAndFiles_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so the snapshot holds only documents
        /// that were open before the test built anything; Dispose and the variants test subtract it
        /// to find the test's own documents.
        /// </summary>
        private readonly List<Document> mDocumentsBefore = Document.AllDocuments.ToList();
        private readonly List<string> mStatus = new List<string>();

        public AssemblyAndFilesTests(TcAddInFixture addIn)
        {
            Directory.CreateDirectory(mFolder);
            // The event is reached through the type and so is static; without the unsubscribe in
            // Dispose, old instances would keep receiving messages.
            TcMessageUtility.OnReportStatus += OnStatus;
        }

        public void Dispose()
        {
            TcMessageUtility.OnReportStatus -= OnStatus;
            // ToList materializes the new documents before any is closed, because Except reads
            // AllDocuments lazily and closing would change that collection during enumeration.
            Document.AllDocuments.Except(mDocumentsBefore).ToList().ForEach(d => d.Close());
            // The recursive delete also removes the subfolders tests create, such as Plate and
            // Frame.
            Directory.Delete(mFolder, true);
        }

        /// <summary>
        /// The message type is ignored, so messages of every type go into one list that tests
        /// search by prefix, suffix or full text.
        /// </summary>
        private void OnStatus(string message, Valdano.DradaRio.Common.Infrastructure.Logging.TeMessageType type) => mStatus.Add(message);

        // A new document in a window; the platform gives it its data session as it opens, before anything is built in it.
        private static Window NewWindow()
        {
            Window window = Window.Create(Document.Create());
            // This session becomes the manager's current one, which later tests read back through
            // CurrentDataSession.
            Assert.NotNull(TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession);
            return window;
        }

        // An assembly in the window's main part: one part of one sheet per given width, named after its index.
        private static List<Part> Assembly(Window window, params double[] widths)
        {
            // The assembly has two levels: a "Frame" part placed once in the main part, with every
            // panel placed in Frame.
            Part assembly = Part.Create(window.Document, "Frame");
            Component.Create(window.Document.MainPart, assembly);
            // ToList is needed because a deferred Select would create new parts each time it was
            // enumerated; the index gives the names Panel0, Panel1 and so on.
            var panels = widths.Select((width, i) => Part.Create(window.Document, "Panel" + i)).ToList();
            for (int i = 0; i < widths.Length; i++)
            {
                // Every panel starts at x = 0, so a width of 0.1 m gives a panel whose largest X
                // is 100 mm in exported GEO data.
                Sheet(panels[i], 0, widths[i]);
                Component.Create(assembly, panels[i]);
            }

            return panels;
        }

        // A sheet of 2 mm as the host holds one: a body of its top face and its bottom face, 50 mm deep; gives the top face.
        private static DesignFace Sheet(Part part, double x, double width)
        {
            var body = new Body();
            // The top face at z = 0.002 is added first, so First() at the end returns it.
            foreach (double z in new[] { 0.002, 0 })
            {
                var corners = new[] { Point.Create(x, 0, z), Point.Create(x + width, 0, z), Point.Create(x + width, 0.05, z), Point.Create(x, 0.05, z) };
                // The frame with +Y gives a +Z normal and the one with -Y gives -Z, so both faces
                // point away from the sheet; each face gets its own edges, and no side faces are
                // made.
                body.AddFace(Plane.Create(Frame.Create(corners[0], Direction.DirX, z > 0 ? Direction.DirY : -Direction.DirY)),
                    new[] { corners.Select((p, i) => body.AddEdge(CurveSegment.Create(p, corners[(i + 1) % 4]))).ToList() });
            }

            return DesignBody.Create(part, "Sheet", body).Faces.First();
        }

        /// <summary>
        /// The modulo wraps the last corner back to the first, closing the outline; ToList is
        /// required because the curves are only created when the lazy Select is enumerated.
        /// </summary>
        private static void Outline(Part part, params Point[] corners) =>
            corners.Select((p, i) => DesignCurve.Create(part, CurveSegment.Create(p, corners[(i + 1) % corners.Length]))).ToList();

        [Fact]
        public void AutoConvertMakesThePartSheetMetalWithTheSelectedAnchorFace()
        {
            Window window = NewWindow();
            Part part = window.Document.MainPart;
            // Two side-by-side sheets, so the anchor face must come from the selection rather than
            // the only face available.
            Sheet(part, 0, 0.1);
            DesignFace chosen = Sheet(part, 0.1, 0.05);

            TcAddInFixture.Execute("AutoConvertCommand");
            Assert.True(Command.GetCommand("AutoConvertCommand").IsChecked);
            // The selection must be set before the anchor command runs, because that command takes
            // the face from it.
            window.ActiveContext.SingleSelection = chosen;
            TcAddInFixture.Execute("AutoConvertSetAnchorFaceBySelectCmd");
            TcAddInFixture.Execute("AutoConvertCompleteCmd");

            Assert.NotNull(part.SheetMetal);
            // Only the chosen face may carry the anchor attribute, not the other sheet's top face.
            Assert.Equal(new[] { chosen }, part.Bodies.SelectMany(b => b.Faces).Where(f => f.TextAttributes.ContainsKey(TcAnchorFaceSelector.AnchorFaceAttribute)));
            Assert.Equal("1;0;0", chosen.TextAttributes[TcAnchorFaceSelector.RollDirectionAttribute]);
            Assert.False(Command.GetCommand("AutoConvertCommand").IsChecked);
            // Update refreshes the command state so that IsEnabled reflects the converted part.
            Command.GetCommand("AutoConvertCommand").Update();
            Assert.False(Command.GetCommand("AutoConvertCommand").IsEnabled);
        }

        [Fact]
        public void VariantsWriteOneGeoFilePerVariableFileAndOpenIt()
        {
            string gmv = Path.Combine(mFolder, "Plate.gmv");
            // The template uses $w and $t placeholders, and each .var file gives values for both
            // of them.
            File.WriteAllText(gmv, "DRGEO 1\nUNIT mm\nTHICKNESS $t\nCONTOUR OUTER\nLINE 0 0 $w 0\nLINE $w 0 $w 10\nLINE $w 10 0 10\nLINE 0 10 0 0\n");
            File.WriteAllText(Path.Combine(mFolder, "small.var"), "w=20\nt=2\n");
            File.WriteAllText(Path.Combine(mFolder, "wide.var"), "w=80\nt=3\n");

            // The variants dialog opens in the folder it was last left in.
            new TcFileDialogInitialDirectory(TcFileDialogInitialDirectory.TeFileType.eActionListVariantInitialDirectory,
                TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>()) { InitialDirectory = mFolder }.Save();
            // The second argument is the quoted, space-separated list a multi-select file dialog
            // returns.
            TcAddInFixture.ExecuteChoosingFiles("VariantsCommand", gmv, $"\"{Path.Combine(mFolder, "small.var")}\" \"{Path.Combine(mFolder, "wide.var")}\"");

            // Output goes into a subfolder named after the template, with one file for each
            // variable file named template_variables.geo; wide.var sets w = 80 and t = 3.
            TcSheetMetalModel wide = TcImport.Create(new TcImportInput(Path.Combine(mFolder, "Plate", "Plate_wide.geo")), null).SheetMetalModel;
            Assert.Equal(3, wide.Thickness);
            Assert.Equal(80, wide.Contours.Single().Elements.OfType<TcLineElement>().Max(l => l.End.X));
            Assert.True(File.Exists(Path.Combine(mFolder, "Plate", "Plate_small.geo")));
            var opened = Document.AllDocuments.Except(mDocumentsBefore).ToList();
            Assert.Equal(2, opened.Count);
            // The second opened document comes from wide.var, the second file chosen; 80 mm in the
            // file becomes 0.08 m in the host, with 9 digits of precision.
            Assert.Equal(0.08, opened[1].MainPart.Curves.Max(c => c.Shape.EndPoint.X), 9);
        }

        [Theory]
        [InlineData("Plate.geo", "a.var")]
        [InlineData("Plate.gmv", "a.txt")]
        public void VariantsRefuseOtherFileTypes(string template, string variables)
        {
            // Each case has exactly one wrong extension: a .geo template with .var variables, or a
            // .gmv template with .txt variables.
            Assert.Throws<ArgumentException>(() => TcVariantsCreator.Create(Path.Combine(mFolder, template), new[] { Path.Combine(mFolder, variables) }));
        }

        [Fact]
        public void VariantsTabShowsTheActionListAsTheSettingSays()
        {
            TiCommand actionList = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>().GetCommandByName("ActionListGroupCommand");
            // Hiding the command first means that a true setting has to make the command visible
            // again for the test to pass.
            actionList.Visible = false;
            TcAddInFixture.Execute("ActionListAndVariantsTabCommand");
            Assert.Equal(TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>("ActionListVisibility"), actionList.Visible);
        }

        [Fact]
        public void ImportPartWithAPathBringsTheFilesContoursIntoThePart()
        {
            Window window = NewWindow();
            string path = Path.Combine(mFolder, "Bracket.geo");
            File.WriteAllText(path, BracketGeo);
            // The main form is shown before the command, and DoEvents processes pending window
            // messages before the check, so UI work the import queues has run first.
            Application.ShowMainForm();

            Command.GetCommand("ImportPartCommand").ExecuteWithData(path);
            Application.DoEvents();

            // The expected order is the four lines of the outer contour, then the circle of the
            // inner contour, in metres, compared to 1e-9.
            Assert.Equal(new[] { 0.04, 0.02, 0.04, 0.02, 2 * Math.PI * 0.004 }, window.Document.MainPart.Curves.Select(c => c.Shape.Length), new LengthComparer());
        }

        [Fact]
        public void AddOriginalFileImportsIntoASheetMetalPartThatHasNone()
        {
            Window window = SheetMetalPartInput.NewWindow();
            SheetMetalPartInput.BentPart(window, "Bracket");
            string path = Path.Combine(mFolder, "Bracket.geo");
            File.WriteAllText(path, BracketGeo);
            Command command = Command.GetCommand("AddOriginalFileCommand");

            command.ExecuteWithData(path);

            Assert.Equal(5, window.Document.MainPart.Curves.Count);
            // Only the file name is stored, not the full path it was imported from.
            Assert.Equal("Bracket.geo", SheetMetalPartInput.Session(window).DataScope.GetPDMObject<TcCADPart>().OriginalFile);
            command.Update();
            Assert.False(command.IsEnabled);
        }

        [Fact]
        public void GeoExportWritesTheSketchAndItImportsBack()
        {
            Window window = NewWindow();
            // A 100 x 40 mm outline with a 5 mm radius hole, drawn as plain curves with no
            // sheet-metal thickness set.
            Outline(window.Document.MainPart, Point.Create(0, 0, 0), Point.Create(0.1, 0, 0), Point.Create(0.1, 0.04, 0), Point.Create(0, 0.04, 0));
            DesignCurve.Create(window.Document.MainPart, CurveSegment.Create(Circle.Create(Frame.Create(Point.Create(0.05, 0.02, 0), Direction.DirX, Direction.DirY), 0.005)));
            string path = Path.Combine(mFolder, "Plate.geo");

            Application.FileHandlers.OfType<TcGEOExportHandler>().First().SaveFile(path);

            TcSheetMetalModel model = TcImport.Create(new TcImportInput(path), null).SheetMetalModel;
            // The thickness of 1 comes from the export, since this sketch has none of its own.
            Assert.Equal(1.0, model.Thickness, 9);
            var elements = model.Contours.SelectMany(c => c.Elements).ToList();
            // Metres in the host become millimetres in the file, so the line starts run 0, 100,
            // 100, 0.
            Assert.Equal(new[] { 0.0, 100, 100, 0 }, elements.OfType<TcLineElement>().Select(l => l.Start.X));
            Assert.Equal(5, elements.OfType<TcCircleElement>().Single().Radius, 9);
            var opener = Application.FileHandlers.OfType<TcSCSheetMetal2DFileOpenHandler>().Single();
            opener.OpenFile(path, null);
            // The round trip must give the original curve lengths, in the same order, to 1e-9.
            Assert.Equal(window.Document.MainPart.Curves.Select(c => c.Shape.Length), opener.LastOpenedDocument.MainPart.Curves.Select(c => c.Shape.Length), new LengthComparer());
        }

        [Fact]
        public void Export2DViewDrawsTheFlatPatternOnTheExportPlane()
        {
            Window window = SheetMetalPartInput.NewWindow();
            Part part = SheetMetalPartInput.BentPart(window, "Bracket");
            TcAnchorFaceSelector.MarkAnchorFace(part, part.Bodies.Last().Faces.Single()); // the last flange is the anchor face

            TcAddInFixture.Execute("Export2DViewCommand");

            DatumPlane plane = part.DatumPlanes.Single(d => d.Name == TcSpaceClaimUtils.Get2DExportPlaneName());
            // The flat pattern is checked by its number of curves, its total perimeter of 0.62 m
            // and its X extent of 0 to 0.16.
            Assert.Equal(12, plane.Curves.Count());
            Assert.Equal(2 * (0.15 + 0.06 + 0.1), plane.Curves.Sum(c => c.Shape.Length), 9);
            var xs = plane.Curves.SelectMany(c => new[] { c.Shape.StartPoint.X, c.Shape.EndPoint.X }).ToList();
            Assert.Equal(new[] { 0, 0.16 }, new[] { xs.Min(), xs.Max() }, new LengthComparer());
        }

        [Fact]
        public void Export3DViewThickensTheImported2DPartIntoASheet()
        {
            Window window = SheetMetalPartInput.NewWindow();
            Part plate = Part.Create(window.Document, "Plate");
            Outline(plate, Point.Create(0, 0, 0), Point.Create(0.1, 0, 0), Point.Create(0.1, 0.04, 0), Point.Create(0, 0.04, 0));
            DesignCurve.Create(plate, CurveSegment.Create(Circle.Create(Frame.Create(Point.Create(0.05, 0.02, 0), Direction.DirX, Direction.DirY), 0.005)));
            // The attribute marks the datum plane as the one the 3D export reads the 2D geometry
            // from.
            DatumPlane.Create(plate, "2D Import", Plane.PlaneXY).SetTextAttribute("Import_Plane", "true");
            Component.Create(window.Document.MainPart, plate);

            Command command = TcAddInFixture.Execute("Export3DViewCommand");

            TcCADPart cadPart = SheetMetalPartInput.Session(window).DataScope.GetPDMObject<TcCADPart>();
            Assert.Equal(new[] { true, false }, plate.Bodies.Single().Shape.Faces.Single().Loops.Select(l => l.IsOuter));
            Assert.Equal(new[] { 4, 1 }, plate.Bodies.Single().Shape.Faces.Single().Loops.Select(l => l.Edges.Count()));
            // 0.004 m² less π·2.5e-5 (about 0.0000785) is about 0.0039215 m², checked to within
            // 1e-5.
            Assert.Equal(0.1 * 0.04 - Math.PI * 0.005 * 0.005, plate.Bodies.Single().Shape.Faces.Single().Area, 1e-5); // the outline less its hole
            Assert.NotNull(plate.SheetMetal);
            Assert.Equal(TeGeoExportGeometryType.ThickenedGeometry, cadPart.ExportGeometryType);
            Assert.True(cadPart.Use2DExportPlaneGeometry);
            command.Update();
            // The command stays enabled after the conversion.
            Assert.True(command.IsEnabled);
        }

        [Fact]
        public void PreviewImageIsASquarePngOf512Pixels()
        {
            Window window = NewWindow();
            Assembly(window, 0.1, 0.05);
            var documents = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();

            // The Bitmap is disposed by the using block; RawFormat reports the format of the
            // created image.
            using (var image = new Bitmap(TcImageCreationHelper.CreateImage(documents.ActiveDocument.Uri)))
            {
                Assert.Equal(new Size(512, 512), image.Size);
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, image.RawFormat);
            }
        }

        [Theory]
        [InlineData("ExplodeAssemblyCommand")]
        [InlineData("SMITCommand")]
        public void LicensedAssemblyCommandsStayDisabled(string name)
        {
            Window window = NewWindow();
            Assembly(window, 0.1, 0.05);
            // The document counts as explodable, so the command being disabled follows from
            // something other than the assembly's shape.
            Assert.True(TcExplodeHelper.IsDocumentExplodable());
            Command command = Command.GetCommand(name);
            command.Update();
            Assert.False(command.IsEnabled);
        }

        [Fact]
        public void IdentifySheetMetalComponentsTaskIsReopenedByItsLicenceCheck()
        {
            Window window = NewWindow();
            Assembly(window, 0.1);
            var session = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;

            var task = session.TaskFactory.CreateAndExecuteTask(new TcTaskTypeIdentification("Identify_Sheetmetal_Components"), null);

            Assert.Equal(TeTaskStatus.Reopened, task.Status);
            // The status must both start with this code and name the task.
            Assert.Contains(mStatus, s => s.StartsWith("23395100") && s.Contains("IdentifySheetMetalComponents"));
        }

        [Fact]
        public void SheetMetalIdentificationBehindTheLicenceConvertsTheComponents()
        {
            Window window = NewWindow();
            var panels = Assembly(window, 0.1, 0.05);
            Part wedge = Part.Create(window.Document, "Wedge"); // a solid without two sides
            SheetMetalPartInput.Wedge(wedge);
            // Components.Single().Template is the Frame part, so the wedge becomes a third
            // component next to the two panels.
            Component.Create(window.Document.MainPart.Components.Single().Template, wedge);
            new SmitBehindTheLicence().Run();
            // The buttons are taken by position in the tool guide, and each test uses its indices
            // as they are shown.
            var buttons = window.ActiveTool.ToolGuideLayout.Buttons.Select(b => b.Value).ToList();

            buttons[2].Execute();
            Assert.NotNull(panels[0].SheetMetal);
            Assert.Null(panels[1].SheetMetal);
            buttons[4].Execute();

            Assert.NotNull(panels[1].SheetMetal);
            Assert.Null(wedge.SheetMetal);
            // Every status message is matched by its ending here.
            Assert.Contains(mStatus, s => s.EndsWith(": 0; 1; 2"));
            buttons[2].Update();
            Assert.True(buttons[2].IsEnabled); // the wizard ends on the wedge, still to be marked
        }

        [Fact]
        public void SheetMetalIdentificationGoesBackToTheLastPartLeftWhenItsCurrentPartIsEmptied()
        {
            Window window = NewWindow();
            var panels = Assembly(window, 0.1, 0.05);
            new SmitBehindTheLicence().Run();
            var buttons = window.ActiveTool.ToolGuideLayout.Buttons.Select(b => b.Value).ToList();
            buttons[1].Execute(); // forward to the last panel

            panels[1].Bodies.Single().Delete();
            buttons[2].Execute();

            Assert.NotNull(panels[0].SheetMetal);
        }

        [Fact]
        public void SaveStructureSavesEachPanelOfTheAssemblyAsAPart()
        {
            Window window = NewWindow();
            Assembly(window, 0.1, 0.05);

            TcAddInFixture.Execute("SaveStructureCommand");

            var session = (TcDataSessionBase)TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;
            // Saved parts come back in assembly order, one for each panel.
            Assert.Equal(new[] { "Panel0.scdoc", "Panel1.scdoc" }, session.SavedParts.Select(p => p.FileName));
            // Each saved part's bytes are read as GEO text, so every panel must give a contour of
            // four lines.
            var panels = session.SavedParts.Select(p => TcGeoFile.Read(new StreamReader(new MemoryStream(p.Data)).ReadToEnd()).Contours.SelectMany(c => c.Elements).OfType<TcLineElement>().ToList()).ToList();
            Assert.Equal(new[] { 4, 4 }, panels.Select(lines => lines.Count));
            // The widths 0.1 and 0.05 m give 100 and 50 mm.
            Assert.Equal(new[] { 100.0, 50 }, panels.Select(lines => lines.Max(l => l.End.X)));
            Assert.Contains(mStatus, s => s.EndsWith(": 2"));
            // The command leaves a temp folder named after the main part, which the test removes
            // itself.
            Directory.Delete(Path.Combine(TcComponentRegistry.Instance.GetRegisteredComponent<TcTempFileFactoryProvider>().TempPathProvider.GetPath(), window.Document.MainPart.DisplayName), true);
        }

        [Fact]
        public void ExplodeBehindItsLicenceReachesTheDissolveTaskWhoseLicenceRefuses()
        {
            Window window = NewWindow();
            Assembly(window, 0.1, 0.05);
            var document = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;

            new ExplodeBehindTheLicence().Run();

            Assert.Contains(mStatus, s => s.StartsWith("23395100") && s.Contains("PN_FT_ID_BOOSTDESIGN"));
            // The refusal stops the dissolve, so the document is not marked exploded.
            Assert.False(document.IsExploded);
            Directory.Delete(Path.Combine(TcComponentRegistry.Instance.GetRegisteredComponent<TcTempFileFactoryProvider>().TempPathProvider.GetPath(), window.Document.MainPart.DisplayName), true);
        }

        [Fact]
        public void ClosingAnExplodedDocumentKeepsItsDocumentsWhateverTheCaseOfTheirExtension()
        {
            Window window = NewWindow();
            Assembly(window, 0.1);
            // The folder is named after the Frame part and set as the explode path.
            string folder = Path.Combine(mFolder, "Frame");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Panel0.SCDOC"), "");
            File.WriteAllText(Path.Combine(folder, "Panel0.ttng"), "");
            TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument.ExplodePath = folder;

            window.Close();

            // The upper-case SCDOC file survives the close, while the .ttng file is removed.
            Assert.Equal(new[] { "Panel0.SCDOC" }, Directory.GetFiles(folder).Select(Path.GetFileName));
        }

        [Fact]
        public void AutoConvertOfABodyWithoutTwoSidesReportsThatItCannotConvert()
        {
            Window window = NewWindow();
            Part part = window.Document.MainPart;
            SheetMetalPartInput.Wedge(part);

            TcAddInFixture.Execute("AutoConvertCommand");
            TcAddInFixture.Execute("AutoConvertCompleteCmd");

            Assert.Null(part.SheetMetal);
            // The failed conversion leaves the wedge's body a closed solid.
            Assert.True(part.Bodies.Single().Shape.IsClosed);
            Assert.Contains("Unable to convert the part to sheet metal, please check the part.", mStatus);
        }

        [Fact]
        public void GeoExportOfASheetMetalPartWritesEachEdgeOnceWithThePartsMaterial()
        {
            Window window = SheetMetalPartInput.NewWindow();
            Part part = SheetMetalPartInput.BentPart(window, "Bracket");
            string path = Path.Combine(mFolder, "Bracket.geo");

            Application.FileHandlers.OfType<TcGEOExportHandler>().First().SaveFile(path);

            TcSheetMetalModel model = TcImport.Create(new TcImportInput(path), null).SheetMetalModel;
            // The material names and the thickness are compared together as one tuple.
            Assert.Equal(("St37", "St37-2.0", 2.0), (model.MaterialName, model.RawMaterialName, model.Thickness));
            Assert.Equal(10, model.Contours.SelectMany(c => c.Elements).Count());

            // With a 2D form drawn on it the part is no valid sheet-metal part: nothing is exported, and the status says so.
            SheetMetalPartInput.TwoDForm(part, "FT-7");
            string formedPath = Path.Combine(mFolder, "Formed.geo");
            Application.FileHandlers.OfType<TcGEOExportHandler>().First().SaveFile(formedPath);
            Assert.False(File.Exists(formedPath));
            // This is an exact match against the whole message text, not a prefix.
            Assert.Contains("23311066", mStatus);
        }

        private sealed class LengthComparer : IEqualityComparer<double>
        {
            /// <summary>
            /// The tolerance lets sequence assertions compare computed lengths without failing on
            /// rounding.
            /// </summary>
            public bool Equals(double x, double y) => Math.Abs(x - y) < 1e-9;

            /// <summary>
            /// Values that are equal within the tolerance must hash the same, and a constant hash
            /// guarantees that.
            /// </summary>
            public int GetHashCode(double obj) => 0;
        }

        // The licence checks of these commands refuse; each runs what its command runs once the check lets it.
        private sealed class ExplodeBehindTheLicence : TcExplodeAssemblyCommand
        {
            /// <summary>
            /// OnExecute is exposed through a subclass so the test can run the command's work
            /// directly; the empty rectangle stands in for the button area.
            /// </summary>
            public void Run() => OnExecute(Command.GetCommand("ExplodeAssemblyCommand"), new ExecutionContext(Window.ActiveWindow), Rectangle.Empty);
        }

        private sealed class SmitBehindTheLicence : TcSMITCommand
        {
            public void Run() => OnExecute(Command.GetCommand("SMITCommand"), new ExecutionContext(Window.ActiveWindow), Rectangle.Empty);
        }
    }
}
