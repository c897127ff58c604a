/*
 * Drives the punch, profile export, form identification and form comparison commands against the
 * sheet that PunchAndFormInput builds. Tests run commands through TcAddInFixture and then act on
 * the active tool as a user would. Pick sets a library tool in the punch dialog's view model, and
 * Click sends a move and a left press along a ray down onto the top face. Assertions read the
 * part's sheet-metal forms, their attributes and profile extents, or files written to the product
 * folder and temp path. Each test instance owns one sheet, closed in Dispose; tests needing
 * another sheet close the current one before replacing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.BoostDesign;
using Valdano.DradaRio.BoostDesign.PunchTools;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Xunit;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework._2DCompare;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using SpaceClaim.Api.V16.Geometry;
using Point = SpaceClaim.Api.V16.Geometry.Point;

namespace BoostDesign.Tests
{
    /// <summary>
    /// Shares the "AddIn" collection with the DfM tests, so the two classes never run their tests
    /// in parallel and both use the same add-in fixture.
    /// </summary>
    [Collection("AddIn")]
    public class PunchAndFormTests : IDisposable
    {
        /// <summary>
        /// A new path object is built from the registered product folder on each access.
        /// </summary>
        private static TcPunchToolDrawingPath Folder => new TcPunchToolDrawingPath(TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>());
        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts on its own fresh sheet.
        /// </summary>
        private PunchAndFormInput mInput = new PunchAndFormInput();

        public PunchAndFormTests(TcAddInFixture addIn)
        {
        }

        public void Dispose() => mInput.Close();

        /// <summary>
        /// Commands swap the window's active tool, so this property reads it anew on every use.
        /// </summary>
        private Tool Tool => mInput.Window.ActiveTool;

        /// <summary>
        /// The list is limited to single-stroke tools of the given type.
        /// </summary>
        private static TcPunchToolViewModel ToolList(TeCutToolType type) => new TcPunchToolViewModel(Folder) { SelectedToolType = type, RestrictToSingleStrokeTools = true };

        // What the punch tool type command does with the tool the user picks in its dialog (the WPF view).
        private void Pick(TeCutToolType type, string toolId)
        {
            // The casts fail unless PunchCmd has made a TcPunchCreationTool active. The order
            // matters: the tool info comes first, then the profile data is built from it, then the
            // rendering is updated at that profile's reference point.
            var viewModel = (TcPunchCreationToolViewModel)((TcPunchCreationTool)Tool).DataContext;
            viewModel.SetPunchToolInfo(new TcPunchToolInfo(ToolList(type).FilteredTools.Single(t => t.ToolId == toolId).CutTool, Folder));
            viewModel.CreateFormProfileData();
            ((TcPunchCreationTool)Tool).UpdateRendering(viewModel.PunchProfile.ProfileReferencePoint);
        }

        private void Click(double x, double y)
        {
            // The move comes before the press, so the tool has the cursor position over the sheet
            // when the button goes down.
            Tool.MouseMove(System.Drawing.Point.Empty, PunchAndFormInput.Ray(x, y), MouseButtons.None);
            Tool.MouseDown(System.Drawing.Point.Empty, PunchAndFormInput.Ray(x, y), MouseButtons.Left);
        }

        /// <summary>
        /// Folds the bounding boxes of all the profile's boundary curves, untransformed, into one
        /// box starting from an empty one.
        /// </summary>
        private static Box Extent(SheetMetalForm form) => form.Profile.Boundary.Aggregate(Box.Empty, (box, c) => box | c.GetBoundingBox(Matrix.Identity));

        /// <summary>
        /// Forms are read through their Master, in the order the sheet metal lists them.
        /// </summary>
        private List<SheetMetalForm> Forms => mInput.Part.SheetMetal.Forms.Select(f => f.Master).ToList();

        [Fact]
        public void PunchPlacesThePickedToolAsAFormOfItsSizeWhereTheUserClicks()
        {
            TcAddInFixture.Execute("PunchCmd");
            Assert.True(Command.GetCommand("PunchCmd").IsChecked);
            // EM-1 comes in a single size, so the form is a circle of radius 6 mm centred where
            // the user clicked, on the top face at z = thickness.
            Pick(TeCutToolType.eEmbossingPunch, "EM-1");
            Click(0.05, 0.03);

            Assert.NotNull(Tool.Rendering);
            var form = Forms.Single();
            Assert.True(form.TryGetTextAttribute("FORM_TOOL_ID", out string id) && id == "EM-1");
            Assert.True(form.TryGetTextAttribute("FORM_TOOL_TYPE", out string type) && type == "Embossing 1");
            var circle = (Circle)form.Profile.Boundary.Single().Geometry; // a tool of one size, its diameter
            Assert.Equal(0.006, circle.Radius, 9);
            Assert.Equal(Point.Create(0.05, 0.03, PunchAndFormInput.Thickness), circle.Frame.Origin);

            // Tools drawn in the cut library's drawings.
            Pick(TeCutToolType.eRoundPunch, "RD-20");
            Click(0.02, 0.03);
            Pick(TeCutToolType.eOblongPunch, "OB-20x8");
            Click(0.08, 0.03);
            Assert.Equal(0.01, ((Circle)Forms[1].Profile.Boundary.Single().Geometry).Radius, 9);
            var oblong = Extent(Forms[2]);
            Assert.Equal(Point.Create(0.08, 0.03, PunchAndFormInput.Thickness), oblong.Center);
            Assert.Equal(Vector.Create(0.02, 0.008, 0), oblong.MaxCorner - oblong.MinCorner);
        }

        [Fact]
        public void PunchWithoutAPickedToolPlacesNothing()
        {
            TcAddInFixture.Execute("PunchCmd");
            // No tool has been picked in the dialog, so the click adds no form.
            Click(0.05, 0.03);
            Assert.Empty(mInput.Part.SheetMetal.Forms);
        }

        [Fact]
        public void PunchPlacesNothingOffTheSheetOrInAHole()
        {
            mInput.Close();
            // The new sheet has a 10 mm radius hole at its centre (0.05, 0.03). A click at x =
            // 0.12 lies beyond the 0.1 wide sheet, and one at y = 0.035 is 5 mm from the centre,
            // inside the hole. Only the click at y = 0.045, 15 mm from the centre, lands on the
            // sheet.
            mInput = new PunchAndFormInput(0.01);
            TcAddInFixture.Execute("PunchCmd");
            Pick(TeCutToolType.eEmbossingPunch, "EM-1");
            Click(0.12, 0.03);
            Click(0.05, 0.035);
            Assert.Empty(mInput.Part.SheetMetal.Forms);
            Click(0.05, 0.045);
            Assert.Single(mInput.Part.SheetMetal.Forms);
        }

        [Theory]
        [InlineData("45", 0, Math.PI / 4)]
        [InlineData("abc", 0, 0.0)]
        [InlineData(null, 360, Math.PI / 4)]
        public void PunchOrientationTurnsTheProfile(string text, int wheel, double angle)
        {
            TcAddInFixture.Execute("PunchCmd");
            Pick(TeCutToolType.eSquarePunch, "SQ-10");
            if (text != null)
            {
                Command.GetCommand("PunchSetOrientationCmd").EnterText(text);
            }

            // The cursor ray is placed over the click point before the wheel event and the click
            // that follow.
            mInput.Window.ActiveContext.CursorRay = PunchAndFormInput.Ray(0.05, 0.03);
            Tool.MouseWheel(System.Drawing.Point.Empty, wheel);
            Click(0.05, 0.03);

            var box = Extent(Forms.Single());
            double extent = 0.01 * (Math.Abs(Math.Cos(angle)) + Math.Abs(Math.Sin(angle)));
            Assert.Equal(extent, box.MaxCorner.X - box.MinCorner.X, 9);
        }

        [Theory]
        [InlineData("AllPunchToolsCommand", true)]
        [InlineData("OblongPunchToolsCommand", true)]
        [InlineData("RoundPunchToolsCommand", true)]
        [InlineData("EmbossingPunchToolsCommand", true)]
        [InlineData("RectanglePunchToolsCommand", false)]
        [InlineData("FormPunchToolsCommand", false)]
        public void PunchToolTypeCommandsAreEnabledWhenTheLibraryHasAnUnlockedToolOfTheirType(string commandName, bool enabled)
        {
            // Update refreshes the enabled state that is then compared with the expected value for
            // each command.
            var command = Command.GetCommand(commandName);
            command.Update();
            Assert.Equal(enabled, command.IsEnabled);
        }

        [Theory]
        [InlineData(TeCutToolType.eRoundPunch, false, null, "RD-10,RD-20")]
        [InlineData(TeCutToolType.eRoundPunch, false, "20", "RD-20")]
        [InlineData(TeCutToolType.eRectangularPunch, true, null, "RE-20x5")]
        [InlineData(TeCutToolType.eOblongPunch, false, null, "CO-15x6,OB-20x8")]
        [InlineData(TeCutToolType.eAllPunches, false, null, "CO-15x6,EM-1,OB-20x8,RD-10,RD-20,SQ-10")]
        public void PunchToolListFiltersByTypeLockAndText(TeCutToolType type, bool locked, string text, string expected)
        {
            // Filters by type, then by lock, then by text. The ids are sorted before joining so
            // the comparison does not depend on list order.
            var list = ToolList(type);
            list.FilterLockedTools = locked;
            list.FilterText = text;
            Assert.Equal(expected, string.Join(",", list.FilteredTools.Select(t => t.ToolId).OrderBy(id => id)));
        }

        [Fact]
        public void PunchToolListKeepsTheToolsForTheSheetThickness()
        {
            mInput.Close();
            // On a 3 mm sheet the thickness filter drops EM-1 and keeps the other five tools.
            mInput = new PunchAndFormInput(thickness: 0.003);
            var list = ToolList(TeCutToolType.eAllPunches);
            list.FilterBySheetThickness = true;
            Assert.Equal("CO-15x6,OB-20x8,RD-10,RD-20,SQ-10", string.Join(",", list.FilteredTools.Select(t => t.ToolId).OrderBy(id => id)));
        }

        [Theory]
        [InlineData(null, "Cup circle 10,Extrusion 6,Louver 30x6")]
        [InlineData("LOUVER", "Louver 30x6")]
        [InlineData("ext6", "Extrusion 6")]
        public void FormTemplateListShowsTheActiveLibraryFormsMatchingTheFilter(string filter, string expected)
        {
            // "LOUVER" finds "Louver 30x6" and "ext6" finds "Extrusion 6"; with no filter all
            // three active templates are listed.
            var templates = new TcFormTemplatesViewModel { FilterText = filter };
            Assert.Equal(expected, string.Join(",", templates.FilteredTemplates.Select(t => t.Name).OrderBy(n => n)));
        }

        [Fact]
        public void ExportPunchFormProfileSavesTheSelectedFormAsATemplate()
        {
            // The cup has a 5 mm radius and a 2 mm height, which the exported template must give
            // as Height 0.002 and Diameter 0.01.
            var cup = mInput.AddCup(0.03, 0.03, 0.005, 0.002, "CUP_CIRCLE");
            TcAddInFixture.Execute("ExportPunchFormProfileCommand");
            // The export command begins in entity selection mode.
            Assert.True(Command.GetCommand("SelectEntitiesCmd").IsChecked);
            mInput.Window.ActiveContext.Selection = new IDocObject[] { cup };
            // Once the cup is selected and the cursor moves over it, the complete command must be
            // enabled.
            Tool.MouseMove(System.Drawing.Point.Empty, PunchAndFormInput.Ray(0.03, 0.03), MouseButtons.None);
            Assert.True(Command.GetCommand("ExportPunchFormToolCompleteCmd").IsEnabled);
            TcAddInFixture.Execute("ExportPunchFormToolCompleteCmd");

            var path = Path.Combine(TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>().GetPunch3DFormsPath(), "Sheet_Form1.xml");
            // The file is read and deleted before the assertion, so a failed comparison does not
            // leave it behind for later tests.
            var parameters = XDocument.Load(path).Descendants("Parameter").ToDictionary(p => (string)p.Element("Name"), p => (double)p.Element("Value"));
            File.Delete(path);
            Assert.Equal(new Dictionary<string, double> { { "Height", 0.002 }, { "Diameter", 0.01 } }, parameters);

            // A face selected afterwards is exported alone: the form is not written again.
            string outline = Path.Combine(Path.GetTempPath(), "TopAfterForm.geo");
            // Any outline left by an earlier run is removed, so the import below reads only this
            // run's output.
            File.Delete(outline);
            mInput.Window.ActiveContext.Selection = new IDocObject[] { mInput.Top };
            TcAddInFixture.Execute("ExportPunchFormProfileCommand");
            // The reference point is taken with Return at the ray through the sheet's corner (0,
            // 0), then a move lets the complete command update.
            TcAddInFixture.Execute("SelectReferencePointCmd");
            mInput.Window.ActiveContext.CursorRay = PunchAndFormInput.Ray(0, 0);
            Tool.KeyDown(Keys.None, Keys.Return);
            Tool.MouseMove(System.Drawing.Point.Empty, PunchAndFormInput.Ray(0, 0), MouseButtons.None);
            TcAddInFixture.ExecuteChoosingFiles("ExportPunchFormToolCompleteCmd", outline);
            // The form's XML file is not written again for this face-only export.
            Assert.False(File.Exists(path));
            Assert.Single(TcImport.Create(new TcImportInput(outline), null).SheetMetalModel.AllContours);
        }

        [Fact]
        public void ExportPunchFormProfileSavesTheFormSelectedWithANoteBeforeAReferencePointIsPicked()
        {
            var cup = mInput.AddCup(0.03, 0.03, 0.005, 0.002, "CUP_CIRCLE");
            // The note lies on a datum plane at the sheet's top, beside the cup.
            var plane = DatumPlane.Create(mInput.Part, "Notes", Plane.Create(Frame.Create(Point.Create(0, 0, PunchAndFormInput.Thickness), Direction.DirX, Direction.DirY)));
            var note = Note.Create(plane, Point.Create(0.01, 0.05, PunchAndFormInput.Thickness), LocationPoint.Center, 0.005, "A1");
            TcAddInFixture.Execute("ExportPunchFormProfileCommand");
            mInput.Window.ActiveContext.Selection = new IDocObject[] { cup, note };
            Tool.MouseMove(System.Drawing.Point.Empty, PunchAndFormInput.Ray(0.03, 0.03), MouseButtons.None);
            string outline = Path.Combine(Path.GetTempPath(), "NoteWithoutReferencePoint.geo");
            File.Delete(outline);
            // No reference point is picked before completing the export.
            TcAddInFixture.ExecuteChoosingFiles("ExportPunchFormToolCompleteCmd", outline);

            // Without a reference point the note is not written, but the form is.
            var path = Path.Combine(TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>().GetPunch3DFormsPath(), "Sheet_Form1.xml");
            Assert.True(File.Exists(path));
            File.Delete(path);
            Assert.False(File.Exists(outline));
        }

        [Fact]
        public void ExportPunchFormProfileTakesTheReferencePointWhereTheUserPicks()
        {
            // The top face is selected before the command starts, so the export has a face to work
            // from.
            mInput.Window.ActiveContext.Selection = new IDocObject[] { mInput.Top };
            TcAddInFixture.Execute("ExportPunchFormProfileCommand");
            TcAddInFixture.Execute("SelectReferencePointCmd");
            // Choosing the reference point step leaves entity selection mode.
            Assert.False(Command.GetCommand("SelectEntitiesCmd").IsChecked);
            mInput.Window.ActiveContext.Preselection = mInput.Top;
            // The click on the preselected top face sets the reference point to (0.01, 0.02,
            // thickness).
            Tool.Click(System.Drawing.Point.Empty, PunchAndFormInput.Ray(0.01, 0.02));

            var viewModel = (TcExportPunchFormProfileToolViewModel)((TcExportPunchFormProfileTool)Tool).DataContext;
            Assert.Equal(Point.Create(0.01, 0.02, PunchAndFormInput.Thickness), viewModel.ReferencePoint);
            // After the pick the tool returns to entity selection mode and keeps the earlier
            // selection.
            Assert.True(Command.GetCommand("SelectEntitiesCmd").IsChecked);
            Assert.Equal(new IDocObject[] { mInput.Top }, mInput.Window.ActiveContext.Selection);
            Tool.MouseMove(System.Drawing.Point.Empty, PunchAndFormInput.Ray(0.01, 0.02), MouseButtons.None);
            Assert.True(Command.GetCommand("ExportPunchFormToolCompleteCmd").IsEnabled);
        }

        [Fact]
        public void ExportPunchFormProfileWritesTheOutlineOfTheSelectedFaceToTheFileTheUserNames()
        {
            // The folder is stored as the punch file dialog's initial directory in the application
            // settings before the export runs.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ExportProfile")).FullName;
            string path = Path.Combine(folder, "Top.geo");
            File.Delete(path);
            new TcFileDialogInitialDirectory(TcFileDialogInitialDirectory.TeFileType.Punch,
                TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>()) { InitialDirectory = folder }.Save();
            mInput.Window.ActiveContext.Selection = new IDocObject[] { mInput.Top };
            TcAddInFixture.Execute("ExportPunchFormProfileCommand");
            TcAddInFixture.Execute("SelectReferencePointCmd");
            mInput.Window.ActiveContext.CursorRay = PunchAndFormInput.Ray(0, 0);
            Tool.KeyDown(Keys.None, Keys.Return);
            Tool.MouseMove(System.Drawing.Point.Empty, PunchAndFormInput.Ray(0, 0), MouseButtons.None);

            TcAddInFixture.ExecuteChoosingFiles("ExportPunchFormToolCompleteCmd", path);

            var contour = TcImport.Create(new TcImportInput(path), null).SheetMetalModel.AllContours.Single();
            // The top face of the plain sheet is a rectangle, so its single contour has four
            // elements.
            Assert.Equal(4, contour.Elements.Count());
        }

        [Theory]
        [InlineData(0.005, 0.002, "5001")]
        [InlineData(0.004, 0.002, null)]
        [InlineData(0.005, -0.002, null)]
        public void FormTemplateIdentificationGivesAFormTheLibraryToolOfItsSizeAndDirection(double radius, double height, string toolId)
        {
            Assert.NotNull(Session().DataScope.GetPDMObject<TcCADPart>()); // the part is built as opened, the cup formed after
            // A 5 mm radius cup 2 mm high matches tool "5001". A 4 mm radius cup, or one formed
            // downward, matches no tool.
            var cup = mInput.AddCup(0.05, 0.03, radius, height, "CUP_CIRCLE");
            TcAddInFixture.Execute("FormTemplateIdentificationCmd");
            Assert.IsType<TcFormTemplateIdentificationTool>(Tool);
            Assert.NotNull(Tool.Rendering);
            TcAddInFixture.Execute("IdentifyFormToolCompleteCmd");

            cup.TryGetTextAttribute("FORM_TOOL_ID", out string id);
            Assert.Equal(toolId, id);
            // An identified form leaves no rendering. An unidentified one keeps its highlight, so
            // Rendering is non-null exactly when toolId is null.
            Assert.Equal(toolId == null, Tool.Rendering != null);
        }

        [Fact]
        public void FormTemplateIdentificationKnowsEveryActiveLibraryFormAndUnidentifiedFormsByTheirShape()
        {
            Assert.NotNull(Session().DataScope.GetPDMObject<TcCADPart>());
            // The 30 by 6 mm louver 3 mm high is "5002" and the 3 mm radius extrusion 4 mm deep is
            // "5003", both matched by size. The wide and square louvers are marked unidentified
            // and matched by shape only: the wide one, the library louver scaled 5/3, is "5002"
            // with alternative text "LOUV30", while the square one matches nothing.
            var louver = mInput.AddLouver(0.02, 0.015, 0.03, 0.006, 0.003, "LOUVER_RECTANGLE");
            var extrusion = mInput.AddCup(0.06, 0.015, 0.003, -0.004, "EXTRUSION_CIRCLE");
            var wide = mInput.AddLouver(0.03, 0.045, 0.05, 0.01, 0.005, "LOUVER_RECTANGLE"); // the library louver 5/3 times
            var square = mInput.AddLouver(0.08, 0.045, 0.01, 0.01, 0.002, "LOUVER_RECTANGLE");
            wide.SetTextAttribute("FORMING_TYPE", "PCSUSUnidentified");
            square.SetTextAttribute("FORMING_TYPE", "PCSUSUnidentified");
            TcAddInFixture.Execute("FormTemplateIdentificationCmd");
            TcAddInFixture.Execute("IdentifyFormToolCompleteCmd");

            var ids = new[] { louver, extrusion, wide, square }.Select(f => f.TryGetTextAttribute("FORM_TOOL_ID", out string id) ? id : null);
            Assert.Equal(new[] { "5002", "5003", "5002", null }, ids);
            Assert.True(wide.TryGetTextAttribute("AlternativeText", out string text) && text == "LOUV30");
        }

        [Fact]
        public void CompareFormProfilesGroupsTheSelectedFormsOfTheSameProfile()
        {
            // The cup radii are 5, 4 and 5 mm. The complete command stays disabled until forms are
            // selected.
            var forms = new IDocObject[] { mInput.AddCup(0.02, 0.03, 0.005, 0.002, "CUP_CIRCLE"), mInput.AddCup(0.05, 0.03, 0.004, 0.002, "CUP_CIRCLE"), mInput.AddCup(0.08, 0.03, 0.005, 0.002, "CUP_CIRCLE") };
            TcAddInFixture.Execute("CompareFormProfilesCommand");
            Assert.False(Command.GetCommand("CompareFormProfileCompleteCmd").IsEnabled);
            mInput.Window.ActiveContext.Selection = forms;
            TcAddInFixture.Execute("CompareFormProfileCompleteCmd");

            var groups = ((TcFormProfileCompareTool)Tool).DataContext.SameProfileGroups;
            // Groups hold 1-based positions in the selection: the first and third cups share a
            // profile, and the second stands alone.
            Assert.Equal(new[] { new List<int> { 1, 3 }, new List<int> { 2 } }, groups);
        }

        [Theory]
        [InlineData("FormTemplateIdentificationCmd")]
        [InlineData("CompareFormProfilesCommand")]
        public void FormCommandsDoNothingOnAPartWithoutForms(string commandName)
        {
            // The plain sheet has no forms, so the command is disabled and no tool becomes active.
            TcAddInFixture.Execute(commandName);
            Assert.False(Command.GetCommand(commandName).IsEnabled);
            Assert.Null(Tool);
        }

        /// <summary>
        /// The data session the product currently uses, read from the registered session manager.
        /// </summary>
        private static TiDataSession Session() => TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>().CurrentDataSession;

        [Fact]
        public void AutomaticIdentificationTellsFormsOfOneOutlineApartByTheirSections()
        {
            // The cup is 4 mm in radius and 3 mm high. The two registered entries share its round
            // outline and differ only in section height, 6 mm against 3 mm, so only the sections
            // can select "7001".
            var cup = mInput.AddCup(0.05, 0.03, 0.004, 0.003, "CUP_CIRCLE");
            cup.SetTextAttribute("FORMING_TYPE", "PCSUSUnidentified"); // no library tool has its size: it is identified by its shape
            var library = (TcFourierDataProvider)TcComponentRegistry.Instance.GetRegisteredComponent<TiFourierDataProvider>();
            library.Register("7002", "Deep cup 8", Sections(0.004, 0.006));
            library.Register("7001", "Cup 8", Sections(0.004, 0.003));
            TcAddInFixture.Execute("FormTemplateIdentificationCmd");
            TcAddInFixture.Execute("IdentifyFormToolCompleteCmd");

            cup.TryGetTextAttribute("FORM_TOOL_ID", out string id);
            Assert.Equal("7001", id);
        }

        // A library cup: its round outline, and as depth and width sections a rectangle of its diameter and height.
        private static Dictionary<TeFormCrossSection, IEnumerable<TiFourierDescriptorData>> Sections(double radius, double height)
        {
            // Corners run from -radius to radius across and from 0 to height upward. The index
            // taken modulo 4 closes the rectangle back to its first corner.
            var corners = new[] { Point.Create(-radius, 0, 0), Point.Create(radius, 0, 0), Point.Create(radius, height, 0), Point.Create(-radius, height, 0) };
            var section = Tc2DExport.GetFourierDescriptors(corners.Select((p, i) => (ITrimmedCurve)CurveSegment.Create(p, corners[(i + 1) % 4])));
            var outline = Tc2DExport.GetFourierDescriptors(new[] { CurveSegment.Create(Circle.Create(Frame.World, radius)) });
            // The depth and width sections use the same descriptors; the base is the circle of the
            // given radius on the world frame.
            return new Dictionary<TeFormCrossSection, IEnumerable<TiFourierDescriptorData>> { [TeFormCrossSection.Base] = outline, [TeFormCrossSection.Depth] = section, [TeFormCrossSection.Width] = section };
        }
    }
}
