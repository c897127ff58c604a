/*
 * Tests that drive a sheet-metal part the way a user would and check that the add-in's data model
 * follows each change. Each test builds geometry in a fresh host window with the
 * SheetMetalPartInput helpers, takes the current data session, and reads the part's CAD object
 * from that session's data scope. Edits go through selection and the property page manager, as a
 * panel edit would. Work is started by queuing tasks by their type id, or by creating undo
 * checkpoints. The assertions then compare the CAD objects, the host's bends and forms and their
 * text attributes, and the session's problems and executed tasks.
 */
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.AppFW.UIFramework;
using Valdano.DradaRio.BoostDesign;
using Valdano.DradaRio.BoostDesign.PropertyPanel;
using Valdano.DradaRio.TechnologyUtility;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.UndoRedoClientFramework;
using Valdano.DradaRio.ValdanoTechInfraInterface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Xunit;

namespace BoostDesign.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these tests never run in
    /// parallel with other tests of the AddIn collection over the shared registry, active window
    /// and application settings.
    /// </summary>
    [Collection("AddIn")]
    public class SheetMetalPartTests
    {
        /// <summary>
        /// Session returns the registry's current data session and does not look it up from the
        /// window, so the cast relies on the session of the window just created being the current
        /// one.
        /// </summary>
        private static TcDesignDataSession NewPart(out Part part)
        {
            Window window = SheetMetalPartInput.NewWindow();
            part = SheetMetalPartInput.BentPart(window, "Bracket");
            return (TcDesignDataSession)SheetMetalPartInput.Session(window);
        }

        /// <summary>
        /// Callers fetch this again after every edit or task instead of keeping one result, so each
        /// assertion reads whatever CAD part the scope holds at that moment.
        /// </summary>
        private static TcCADPart CadPart(TcDesignDataSession session) => session.DataScope.GetPDMObject<TcCADPart>();

        /// <summary>
        /// Reduces the PDM manager's problems to their task type ids, so tests can assert which
        /// kinds of problem are present without comparing problem objects.
        /// </summary>
        private static string[] Problems(TcDesignDataSession session) =>
            session.WorkflowController.PDMManager.Problems.Select(p => p.ProblemId.TaskTypeID).ToArray();

        // Selects the object, which the property panel then shows, and edits one of its properties there.
        private static void Edit(TcDesignDataSession session, TcPDMObject pdmObject, string property, object value)
        {
            // The object is selected first, so the edit reaches the panel's current selection as a
            // user's edit would.
            session.InteractionResourceManager.SelectionManager.Select(new[] { pdmObject });
            // The property is looked up by name on the object's runtime type, so each name passed
            // to Edit must be a public property of that type.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiPropertyPageManager>()
                .SetValue(new TcPropertyChangedEventArgs(new[] { pdmObject }, pdmObject.GetType().GetProperty(property), value, null));
        }

        [Fact]
        public void PartIsBuiltForTheDocumentAndRevalidatedWhenItChanges()
        {
            // The part starts with one bend, St37 at 2 mm, valid and not dirty; only after that
            // baseline is the geometry changed.
            TcDesignDataSession session = NewPart(out Part part);
            TcCADPart cadPart = CadPart(session);
            Assert.Single(cadPart.Bends);
            Assert.Equal("St37", cadPart.MaterialName);
            Assert.Equal(0.002, cadPart.RawMaterial.RawMaterialThickness.Value, 9);
            Assert.True(cadPart.IsValid);
            Assert.False(cadPart.IsDirty);

            // Adds a flange at x 0.2 that touches none of the others; the checkpoint after it is
            // what records the change, so the two calls must come in this order.
            SheetMetalPartInput.Flange(part, 0.2, 0.03);
            TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoClientManager>().CreateCheckPoint("Pull");

            Assert.True(CadPart(session).IsDirty);
            // The checkpoint makes the session run the Part_Geometry_Changed task as well as
            // marking the part dirty.
            Assert.Contains(session.WorkflowController.ExecutedTasks, t => t.TaskInfo.TaskTypeIdentification.TaskTypeID == "Part_Geometry_Changed");
        }

        [Fact]
        public void MaterialAndThicknessChangedInThePanel()
        {
            TcDesignDataSession session = NewPart(out _);
            // The material list of the property panel context must hold the new material, and
            // choosing it also sets a raw material of that material.
            Edit(session, CadPart(session), "MaterialName", "Aluminium AlMg3");
            Assert.Contains("Aluminium AlMg3", TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.PropertyPanel)["MaterialName"].StandardValues.Cast<string>());
            Assert.Equal("AlMg3-2.0", CadPart(session).RawMaterial.RawMaterialName);
            // The thickness choices live in the TC_INSTANCEVIEW context, not the property panel
            // one; they are sorted so the comparison does not depend on the library's order.
            Assert.Equal(new[] { 0.001, 0.002 }, TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.TC_INSTANCEVIEW)["MaterialThickness"].StandardValues.Cast<TcLength>().Select(l => l.Value).OrderBy(v => v));
            // Of the two raw materials offered for AlMg3, picking the foil one must change the
            // part's raw material name.
            Edit(session, CadPart(session), "RawMaterialName", "AlMg3-2.0-foil");
            Assert.Equal(new[] { "AlMg3-2.0", "AlMg3-2.0-foil" }, TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.PropertyPanel)["RawMaterialName"].StandardValues.Cast<string>());
            Assert.Equal("AlMg3-2.0-foil", CadPart(session).RawMaterialName);

            // A thickness change selects the library sheet of that thickness and also reaches the
            // designed part's thickness.
            Edit(session, CadPart(session), "MaterialThickness", new TcLength(0.001));
            Assert.Equal("AlMg3-1.0", CadPart(session).RawMaterial.RawMaterialName);
            Assert.Equal(0.001, session.DataScope.GetPDMObject<TcDesignedPart>().Thickness, 9);
        }

        [Fact]
        public void ThicknessChangedInThePanelKeepsTheDesignedPartsMaterialValid()
        {
            TcDesignDataSession session = NewPart(out _);
            // Changing only the thickness keeps St37 and moves to its 1 mm sheet, and the designed
            // part's material check must still pass.
            Edit(session, CadPart(session), "MaterialThickness", new TcLength(0.001));
            Assert.Equal("St37-1.0", CadPart(session).RawMaterial.RawMaterialName);
            Assert.True(session.DataScope.GetPDMObject<TcDesignedPart>().IsMaterialValid());
        }

        [Fact]
        public void ThicknessWithoutASheetInTheLibraryLeavesThePart()
        {
            TcDesignDataSession session = NewPart(out _);
            // No library sheet is 7.7 mm thick, so both the raw material and the designed part's
            // thickness stay at 2 mm.
            Edit(session, CadPart(session), "MaterialThickness", new TcLength(0.0077));
            Assert.Equal("St37-2.0", CadPart(session).RawMaterial.RawMaterialName);
            Assert.Equal(0.002, session.DataScope.GetPDMObject<TcDesignedPart>().Thickness, 9);
        }

        [Fact]
        public void BendParametersChangedInThePanel()
        {
            TcDesignDataSession session = NewPart(out Part part);
            // A local function rather than a variable, so each edit and assertion reads the bend
            // from the CAD part as it is at that moment.
            TcCADBendFeature Bend() => CadPart(session).Bends.Single();
            // Six edits in a row on one bend; the K-factor edit comes after the allowance edit, so
            // the allowance asserted below is the K-factor's one.
            Edit(session, Bend(), "BendRadius", new TcLength(0.003));
            Edit(session, Bend(), "BendAllowance", new TcLength(0.0031));
            Edit(session, Bend(), "KFactor", 0.42);
            Edit(session, Bend(), "BendSteps", 3);
            Edit(session, Bend(), "PreBendAngle", new TcAngle(0.3));
            Edit(session, Bend(), "BendMethod", "Coining");

            Assert.Equal(0.003, part.SheetMetal.Bends.Single().InnerRadius, 9);
            Assert.Equal(0.42, Bend().KFactor, 9);
            // With radius 3 mm, K 0.42 and sheet 2 mm: pi/2 * (0.003 + 0.00084) = pi/2 * 0.00384,
            // about 0.0060319.
            Assert.Equal(System.Math.PI / 2 * (0.003 + 0.42 * 0.002), Bend().BendAllowance.Value, 9); // the K-factor's allowance replaces the one entered
            Assert.Equal(3, Bend().BendSteps);
            // The pre-bend angle is not checked on the CAD bend but on the host bend's text
            // attribute, stored as the string "0.3".
            Assert.Equal("0.3", part.SheetMetal.Bends.Single().TextAttributes["PRE_BEND_ANGLE"]);
            Assert.Equal("Coining", Bend().StrBendingMethod);
        }

        [Fact]
        public void BendDeductionChangedInThePanel()
        {
            TcDesignDataSession session = NewPart(out Part part);
            TcCADBendFeature Bend() => CadPart(session).Bends.Single();
            Edit(session, Bend(), "BendDeduction", new TcLength(0.004));

            // Setback is radius plus thickness, 0.002 + 0.002 = 0.004, so the allowance is 2 *
            // 0.004 - 0.004 = 0.004.
            double allowance = 2 * (0.002 + 0.002) - 0.004; // twice the setback at 90 degrees less the deduction
            Assert.Equal(0.004, Bend().BendDeduction.Value, 9);
            Assert.Equal(allowance, part.SheetMetal.Bends.Single().Allowance, 9);
            // The K-factor is derived back from that allowance: (0.004 / (pi/2) - 0.002) / 0.002 =
            // (0.0025465 - 0.002) / 0.002, about 0.2732; it is compared to six places only.
            Assert.Equal((allowance / (System.Math.PI / 2) - 0.002) / 0.002, Bend().KFactor, 6);
            Assert.Equal("UserDefined", part.SheetMetal.Bends.Single().TextAttributes["BEND_ALLOWANCE_TYPE"]);
        }

        [Fact]
        public void BendAngleChangedInThePanelTurnsTheBendFromTheBaselineFace()
        {
            TcDesignDataSession session = NewPart(out Part part);
            // The two sides of the first flange are paired before the baseline face is defined.
            SheetMetalPartInput.Underside(part);
            // The command leaves a tool active; the preselection and the click below are what the
            // tool reads to mark its face.
            TcAddInFixture.Execute("DefineBaseLineFaceCommand");
            // The ray hits the middle of the first flange, which spans x 0 to 0.1 and y 0 to 0.05.
            var ray = TwoDTechnologyInput.Ray(0.05, 0.025);
            Window.ActiveWindow.ActiveContext.Preselection = part.Bodies.First().Faces.Single(); // the user picks the first flange
            Window.ActiveWindow.ActiveTool.MouseDown(System.Drawing.Point.Empty, ray, System.Windows.Forms.MouseButtons.Left);
            Window.ActiveWindow.ActiveTool.MouseUp(System.Drawing.Point.Empty, ray, System.Windows.Forms.MouseButtons.Left);
            // The picked face carries the AnchorFace attribute as the string "True" once the click
            // is done.
            Assert.Equal("True", part.Bodies.First().Faces.Single().TextAttributes["AnchorFace"]);

            TcCADBendFeature Bend() => CadPart(session).Bends.Single();
            // The 1 radian angle must reach both the host bend and the CAD bend.
            Edit(session, Bend(), "BendAngle", new TcAngle(1.0));
            Assert.Equal(1.0, part.SheetMetal.Bends.Single().Angle, 9);
            Assert.Equal(1.0, Bend().BendAngle.Value, 9);
        }

        /// <summary>
        /// Each row edits one form property in the panel and names the host form's text attribute
        /// that must then hold the same string.
        /// </summary>
        [Theory]
        [InlineData("FormToolId", "FT-12", "FORM_TOOL_ID")]
        [InlineData("FormToolType", "Cup-10", "FORM_TOOL_TYPE")]
        [InlineData("FormAlternativeText", "Cup 10 mm", "AlternativeText")]
        public void FormToolChangedInThePanel(string property, string value, string attribute)
        {
            Window window = SheetMetalPartInput.NewWindow();
            // With cup set, BentPart forms a cup into the first flange before the bend is added,
            // so the part has exactly one form.
            Part part = SheetMetalPartInput.BentPart(window, "Formed", cup: true);
            var session = (TcDesignDataSession)SheetMetalPartInput.Session(window);
            Edit(session, CadPart(session).Forms.Single(), property, value);

            // The property is read back by reflection with the same name used for the edit.
            Assert.Equal(value, typeof(TcCADFormFeature).GetProperty(property).GetValue(CadPart(session).Forms.Single()));
            Assert.Equal(value, part.SheetMetal.Forms.Single().TextAttributes[attribute]);
        }

        [Fact]
        public void FormProcessStatusChangedInThePanel()
        {
            Window window = SheetMetalPartInput.NewWindow();
            Part part = SheetMetalPartInput.BentPart(window, "Formed", cup: true);
            var session = (TcDesignDataSession)SheetMetalPartInput.Session(window);
            // The status is entered as the string "PostProcess"; the CAD form holds it as an enum
            // value and the host form as "POST_PROCESS".
            Edit(session, CadPart(session).Forms.Single(), "FeatureProcessStatus", "PostProcess");

            Assert.Equal(TeProcessStatus.PostProcess, CadPart(session).Forms.Single().FeatureProcessStatus);
            Assert.Equal("POST_PROCESS", part.SheetMetal.Forms.Single().TextAttributes["PROCESS_STATUS"]);
        }

        [Fact]
        public void TwoDFormDrawnOnThePartBecomesAFeature()
        {
            TcDesignDataSession session = NewPart(out Part part);
            // A circle tagged with the form-profile attribute and a tool id, with no form made in
            // the host.
            SheetMetalPartInput.TwoDForm(part, "FT-7");

            // The tool id comes back as the feature profile's descriptor, and the part is no
            // longer valid afterwards.
            Assert.Equal("FT-7", CadPart(session).TwoDFormFeatures.Single().Profile.Descriptor);
            Assert.False(CadPart(session).IsValid);
        }

        [Fact]
        public void UnfoldStrategyChangedInThePanel()
        {
            TcDesignDataSession session = NewPart(out _);
            Edit(session, CadPart(session), "UnfoldStrategy", "BendTableAllowance");

            Assert.Equal(TeUnfoldStrategyType.BendTableAllowance, CadPart(session).UnfoldStrategy);
            Assert.Equal(TeUnfoldStrategyType.BendTableAllowance, session.DataScope.GetPDMObject<TcDesignedPart>().UnfoldStrategy);
        }

        [Fact]
        public void UnfoldOfAnInvalidatedPartRebuildsAndValidatesIt()
        {
            TcDesignDataSession session = NewPart(out _);
            // The part is marked invalid by hand so that the queued unfold has to rebuild it.
            CadPart(session).IsValid = false;
            session.TaskFactory.CreateAndQueueTask(new Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcTaskTypeIdentification("Unfold_UnfoldPart"), null);

            // The task must have run, and it leaves the part valid again.
            Assert.Contains(session.WorkflowController.ExecutedTasks, t => t.TaskInfo.TaskTypeIdentification.TaskTypeID == "Unfold_UnfoldPart");
            Assert.True(CadPart(session).IsValid);
        }

        [Fact]
        public void UnfoldOfAValidPartKeepsItValid()
        {
            TcDesignDataSession session = NewPart(out _);
            Assert.True(CadPart(session).IsValid);
            // The same unfold on a part that is already valid must not make it invalid.
            session.TaskFactory.CreateAndQueueTask(new Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcTaskTypeIdentification("Unfold_UnfoldPart"), null);

            Assert.True(CadPart(session).IsValid);
        }

        [Fact]
        public void FailedUnfoldHighlightCommandSwitchesToItsTool()
        {
            NewPart(out _);
            // Execute returns the command, whose checked state follows whether its tool is the
            // active one.
            Command command = TcAddInFixture.Execute("FailedUnfoldHighlightCmd");

            Assert.IsType<Valdano.DradaRio.BoostDesign.Tools.TcFailedUnfoldHighlightTool>(Window.ActiveWindow.ActiveTool);
            Assert.True(command.IsChecked);
            // Clearing the window's tool unchecks the command again.
            Window.ActiveWindow.SetTool(null);
            Assert.False(command.IsChecked);
        }

        [Fact]
        public void FormSettingsOfThePartChangedInThePanel()
        {
            TcDesignDataSession session = NewPart(out _);
            Edit(session, CadPart(session), "ExportGeometryType", "ThickenedGeometry");
            Edit(session, CadPart(session), "NotchReplacementOption", "RoundNotch");
            // The default form state is entered as a plain int and read back as an enum cast to
            // int.
            Edit(session, CadPart(session), "DefaultFormState", 1);

            Assert.Equal(1, (int)CadPart(session).DefaultFormState);
            Assert.Equal(TeGeoExportGeometryType.ThickenedGeometry, CadPart(session).ExportGeometryType);
            Assert.Equal(TeNotchReplacementOption.RoundNotch, CadPart(session).NotchReplacementOption);
        }

        [Fact]
        public void ToolTypesAssignedInThePanelMakeThePartValid()
        {
            TcDesignDataSession session = NewPart(out _);
            TcCADBendFeature Bend() => CadPart(session).Bends.Single();
            // The design tool list is chosen first; the tool types entered below belong to it.
            Edit(session, CadPart(session), "DesignToolList", "Standard");
            // the tool-assignment table the user placed in the main part
            var table = new Valdano.DradaRio.BoostDesign.Utilities.TcToolAssignmentTableFactory().CreateToolAssignmentTable(false, SpaceClaim.Api.V16.Geometry.Plane.PlaneXY, default);
            // From each tool type the bend gets a category: P88 for the upper tool and V12 for the
            // lower.
            Edit(session, Bend(), "UpperToolType", "P-88-R08");
            Edit(session, Bend(), "LowerToolType", "D-V12-88");

            Assert.Equal("P88", Bend().UpperToolCategory);
            Assert.Equal("V12", Bend().LowerToolCategory);
            // With both tools assigned the part is valid, and the problem for a bend without a
            // tool type is gone.
            Assert.True(CadPart(session).IsValid);
            Assert.DoesNotContain("SheetMetal_NoToolTypeAssigned", Problems(session));
            // The tool-assignment table must also list the lower tool type among its cells'
            // callouts.
            Assert.Contains("D-V12-88", table.Rows.SelectMany(r => r.Cells).SelectMany(c => c.Callouts).Select(t => t.Text));
        }

        // A hem without a gap is a fold and a bend whose outer wall bends around it a double wall: each gets its DIN calculator.
        // Fold (opening 0): the neutral fibre's half circle pi (r + s/2 k). Double wall: both walls as one sheet 2s thick,
        // v = pi/2 (r + s k) - 2 (r + 2s) with k of r / 2s, half of it on the inner wall, a deduction like any other bend's.
        [Fact]
        public void HemAndDoubleWallBendsOfAPartGetTheirDinValues()
        {
            // Bend radius r and sheet thickness s, both 2 mm, are used for all the bends and the
            // expected values below.
            double r = 0.002, s = 0.002;
            Window window = SheetMetalPartInput.NewWindow();
            Part part = SheetMetalPartInput.BentPart(window, "Hemmed");
            // A fold of pi radians on a new flange at x 0.2; this is the hem whose allowance is
            // checked below.
            var hem = part.SheetMetal.AddBend(new HemBend(part, r, System.Math.PI, new[] { SheetMetalPartInput.Flange(part, 0.2, 0.01) }));
            // The inner wall of the double wall, radius r on a flange at x 0.3.
            var inner = part.SheetMetal.AddBend(new CylindricalBend(part, r, System.Math.PI / 2, new[] { SheetMetalPartInput.Flange(part, 0.3, 0.01) }));
            // The outer wall bends around it at radius r + s, on a face placed s under the inner
            // wall's flange.
            part.SheetMetal.AddBend(new CylindricalBend(part, r + s, System.Math.PI / 2, new[] { DfMInput.PlanarFace(part, 0.3, 0.01, 0.05, -s, true) }));
            var session = (TcDesignDataSession)SheetMetalPartInput.Session(window);
            // The checkpoint records the new bends before the unfold is queued.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoClientManager>().CreateCheckPoint("Hem");
            session.TaskFactory.CreateAndQueueTask(new Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcTaskTypeIdentification("Unfold_UnfoldPart"), null);

            // Sorting makes the check independent of the order of the bends; the first bend of
            // BentPart stays a plain radius bend.
            Assert.Equal(new[] { "DOUBLE_WALL", "FOLDING", "radius_bend" }, CadPart(session).Bends.Select(b => b.StrBendingType).OrderBy(t => t));
            foreach (var feature in CadPart(session).Bends.Where(b => b.StrBendingType == "FOLDING" || b.StrBendingType == "DOUBLE_WALL"))
            {
                // Runs the DIN calculator each fold and double-wall bend gets from the factory;
                // its result is not read, and the test goes on to the host bends' allowances.
                Valdano.DradaRio.BoostDesign.BendAllowanceCalculator.TcBendAllowanceDINCalculatorFactory.GetInstance(feature).GetBendDeductionRadiusCorrection(s,
                    new TsCADBendFeatureToolTypeInfo { CadBendFeature = feature }, null, null, null, default);
            }

            // k for r / 2s = 0.5: 0.65 + 0.5 * log10(0.5) = 0.65 - 0.1505, about 0.4995.
            double k = 0.65 + 0.5 * System.Math.Log10(0.5);
            // pi * (0.002 + 0.001 * 0.65) = pi * 0.00265, about 0.008325.
            Assert.Equal(System.Math.PI * (r + s / 2 * 0.65), hem.Allowance, 9); // r / s = 1: k = 0.65
            // 2 * 0.004 + (pi/2 * (0.002 + 0.002 * 0.4995) - 2 * 0.006) / 2 = 0.008 + (0.0047108 -
            // 0.012) / 2, about 0.0043554.
            Assert.Equal(2 * (r + s) + (System.Math.PI / 2 * (r + s * k) - 2 * (r + 2 * s)) / 2, inner.Allowance, 9);
        }

        // The die is chosen by the flanges beside the bend: half the opening of D-V8-88 (4 mm) fits a 5 mm flange, not a 3 mm one.
        [Fact]
        public void DieIsChosenByTheFlangeLengthsBesideTheBend()
        {
            // Builds a fresh window and flanged part for each flange length and returns the die
            // the add-in chose for its one bend.
            string LowerToolType(double flange)
            {
                Window window = SheetMetalPartInput.NewWindow();
                DfMInput.FlangedPart(window, flange);
                var session = (TcDesignDataSession)SheetMetalPartInput.Session(window);
                return CadPart(session).Bends.Single().LowerToolType;
            }

            Assert.Equal("D-V8-88", LowerToolType(0.005));
            Assert.NotEqual("D-V8-88", LowerToolType(0.003));
        }

        // Unfolded, the flanges of the corner part overlap: the part does not unfold and is not valid; a strip of two
        // flanges and a bend lies flat without overlap.
        [Fact]
        public void UnfoldFailsWhereFlangesOverlapInTheFlat()
        {
            // The corner part's two flanges cover the same corner when laid flat, so its unfold
            // has to fail.
            Window window = SheetMetalPartInput.NewWindow();
            SheetMetalPartInput.CornerPart(window);
            var session = (TcDesignDataSession)SheetMetalPartInput.Session(window);
            // The checkpoint records the part before the unfold is queued.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoClientManager>().CreateCheckPoint("Corner");
            session.TaskFactory.CreateAndQueueTask(new Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcTaskTypeIdentification("Unfold_UnfoldPart"), null);
            Assert.False(CadPart(session).IsValid);
            Assert.Contains("Create_New_Geometry_Problem", Problems(session)); // the add-in's problem for a part that does not unfold

            // A second window with a 3 cm flanged strip shows that a part without overlap stays
            // valid; its session is read after it becomes the current one.
            Window strip = SheetMetalPartInput.NewWindow();
            DfMInput.FlangedPart(strip, 0.03);
            Assert.True(CadPart((TcDesignDataSession)SheetMetalPartInput.Session(strip)).IsValid);
        }

        // Picked in the information panel, the problem of a bend no tool type fits (its 3 mm flange is too short for every
        // die) selects that bend.
        [Fact]
        public void PickingAToolTypeProblemSelectsItsBend()
        {
            // A 3 mm flange is too short for every die, so the part gets the problem of a bend
            // without a tool type.
            Window window = DfMInput.NewWindow();
            DfMInput.FlangedPart(window, 0.003);
            var session = (TcDesignDataSession)SheetMetalPartInput.Session(window);
            DfMInput.Pick("SheetMetal_NoToolTypeAssigned");
            // The selection must hold the CAD part's bends, in the same order.
            Assert.Equal(CadPart(session).Bends, session.InteractionResourceManager.GetSelectedObjects());
        }

        // Picked in the information panel, the problem of a part whose flanges overlap in the flat (a part that holds a solid, so
        // not of surfaces only) shows the overlap in the failed-unfold highlight tool.
        [Fact]
        public void PickingAnUnfoldProblemShowsItInTheFailedUnfoldHighlight()
        {
            Window window = SheetMetalPartInput.NewWindow();
            // The wedge adds a solid to the corner part, so the part is not made of surfaces only.
            SheetMetalPartInput.Wedge(SheetMetalPartInput.CornerPart(window));
            var session = (TcDesignDataSession)SheetMetalPartInput.Session(window);
            // Queuing the new-geometry solution rebuilds the part, which raises the problem picked
            // next.
            session.TaskFactory.CreateAndQueueTask(new Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcTaskTypeIdentification("Create_New_Geometry_Solution"), null);
            DfMInput.Pick("Unfold_PartNotUnfolded");
            // Picking the problem must leave the failed-unfold highlight tool active in that
            // window.
            Assert.IsType<Valdano.DradaRio.BoostDesign.Tools.TcFailedUnfoldHighlightTool>(window.ActiveTool);
        }

        // A bend an import could not make is left as an edge carrying its angle and radius: the rebuilt part has the failed
        // bends problem, which, picked in the information panel, draws that edge.
        [Fact]
        public void PickingTheFailedBendsProblemDrawsTheirEdges()
        {
            Window window = DfMInput.NewWindow();
            // The first edge of the flanged part's body gets a bend angle and radius, as an edge
            // left in place of a bend.
            DesignEdge edge = DfMInput.FlangedPart(window, 0.03).Bodies.Single().Edges.First();
            edge.SetNumberAttribute("BEND_ANGLE", System.Math.PI / 2);
            edge.SetNumberAttribute("BEND_RADIUS", 0.002);
            var session = (TcDesignDataSession)SheetMetalPartInput.Session(window);
            // The rebuild finds the edge and raises the failed-bends problem.
            session.TaskFactory.CreateAndQueueTask(new Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcTaskTypeIdentification("Create_New_Geometry_Solution"), null);
            DfMInput.Pick("Failed_Bends_As_Edges_Problem");
            // The highlight tool draws exactly one graphic, for the one edge.
            Assert.Single(Assert.IsType<Valdano.DradaRio.BoostDesign.Tools.TcFailedUnfoldHighlightTool>(window.ActiveTool).Rendering.Graphics);
        }

        // The solution that switches tool filtering off does it through the platform's tool-filter entry, which then
        // shows the filtering off.
        [Fact]
        public void DisableToolFilteringSwitchesTheFilteringOff()
        {
            TcDesignDataSession session = NewPart(out _);
            var settings = TcComponentRegistry.Instance.GetRegisteredComponent<Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings.TiApplicationSettingsManager>();
            // The finally block turns tool filtering back on, so a failing assertion does not
            // leave it off for later tests that share the settings.
            try
            {
                session.TaskFactory.CreateAndQueueTask(new Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcTaskTypeIdentification("DisableToolFiltering"), null);
                // The task writes the setting, and the tool-filter command then shows as
                // unchecked.
                Assert.False(settings.GetValue<bool>("Bend.ToolingPlan.EnableToolFiltering"));
                Assert.False(Command.GetCommand("ToolFilterLabelCommand").IsChecked);
            }
            finally
            {
                settings.SetValue("Bend.ToolingPlan.EnableToolFiltering", true);
            }
        }

        // The providers of the tasks that ask the user for a value come from the file shipped beside the add-in: the
        // material task offers the library's materials.
        [Fact]
        public void TaskThatAsksForAMaterialOffersTheLibrarysMaterials()
        {
            NewPart(out _);
            // The concrete generator is needed to reach its provider repository.
            var generator = (Valdano.DradaRio.TaskFramework.TcUserTaskGenerator)TcComponentRegistry.Instance.GetRegisteredComponent<Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework.TiUserTaskGenerator>();
            var provider = generator.UserTaskInfoProviderRepository.GetProvider(new Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcTaskTypeIdentification("SheetMetal_AssignMaterial"));
            // The material task's provider offers, among others, the library's AlMg3 material.
            Assert.Contains("Aluminium AlMg3", provider.GetSolutionDataSource(null));
        }

        [Fact]
        public void BendOfAnUnsupportedBendingTypeTakesItsOwnWorkStep()
        {
            // The default work step is set before the part is built.
            var settings = TcComponentRegistry.Instance.GetRegisteredComponent<Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings.TiApplicationSettingsManager>();
            settings.SetValue("SheetMetal.Design.DefaultWorkStep", "Automatic"); // as set in the add-in's settings file
            TcDesignDataSession session = NewPart(out Part part);
            // A second bend on a flange at x 0.2 is marked as a bead through its text attribute.
            Bend bead = part.SheetMetal.AddBend(new CylindricalBend(part, 0.002, System.Math.PI / 2, new[] { SheetMetalPartInput.Flange(part, 0.2, 0.01) }));
            bead.SetTextAttribute("BEND_TYPE", "Bead");
            // The part is marked invalid so that the unfold rebuilds it with both bends.
            CadPart(session).IsValid = false;
            session.TaskFactory.CreateAndQueueTask(new Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcTaskTypeIdentification("Unfold_UnfoldPart"), null);
            // Bending is written after the unfold; the bead is expected to have Bending and the
            // other bend Automatic.
            settings.SetValue("SheetMetal.Design.DefaultWorkStep", "Bending");

            var bends = CadPart(session).Bends.ToList();
            // The two bends are told apart by comparing each one's host bend with the bead.
            Assert.Equal(TeWorkStep.Automatic, bends.Single(b => b.SheetMetalBend.SheetMetalBend != bead).WorkStep);
            Assert.Equal(TeWorkStep.Bending, bends.Single(b => b.SheetMetalBend.SheetMetalBend == bead).WorkStep);
        }

        [Fact]
        public void BendValuesEnteredInThePanelReachThePartAndStayThroughRevalidation()
        {
            // The U-channel ends with a checkpoint in UChannel itself, so the session has already
            // seen the part.
            Window window = SheetMetalPartInput.NewWindow();
            Part part = SheetMetalPartInput.UChannel(window);
            var session = (TcDesignDataSession)SheetMetalPartInput.Session(window);
            TcCADBendFeature Bend(int index) => CadPart(session).Bends.ElementAt(index);
            // Both helpers read by index, which assumes the CAD bends and the host bends come in
            // the same order.
            Bend HostBend(int index) => part.SheetMetal.Bends.ElementAt(index);
            // The solution the user picks for the part's new geometry: the part is rebuilt and validated.
            void Revalidate() => session.TaskFactory.CreateAndQueueTask(new Valdano.DradaRio.CoreComponents.Interface.TaskFramework.TcTaskTypeIdentification("Create_New_Geometry_Solution"), null);
            Assert.True(CadPart(session).IsDirty); // the second bend came after the part was first built
            // Rebuilding through the new-geometry solution sets the second bend's allowance and
            // leaves the part clean.
            Revalidate();
            Assert.Equal(0.00482343, HostBend(1).Allowance, 8); // DIN 6935
            Assert.False(CadPart(session).IsDirty);
            // A K-factor for the first bend and a typed allowance for the second, so the two end
            // up with different unfold strategies.
            Edit(session, Bend(0), "KFactor", 0.45);
            // The allowance field of the bend context is editable for this sheet.
            Assert.False(TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.Bend)["BendAllowance"].IsReadOnly); // the 1.5 mm St37 sheet is in the library
            Edit(session, Bend(1), "BendAllowance", new TcLength(0.005));
            Edit(session, Bend(1), "BendSteps", 3);
            // The typed allowance reaches the host bend at once, and the part becomes dirty again.
            Assert.Equal(0.005, HostBend(1).Allowance, 9);
            Assert.True(CadPart(session).IsDirty);

            // The second rebuild must keep both kinds of entry and the bend steps.
            Revalidate();
            Assert.True(CadPart(session).IsValid);
            Assert.Equal(0.45, Bend(0).KFactor, 9);
            // pi/2 * (0.0025 + 0.45 * 0.0015) = pi/2 * 0.003175, about 0.0049873.
            Assert.Equal(System.Math.PI / 2 * (0.0025 + 0.45 * 0.0015), HostBend(0).Allowance, 9);
            Assert.Equal(TeUnfoldStrategyType.KFactor, Bend(0).UnfoldStrategyType);
            Assert.Equal(0.005, HostBend(1).Allowance, 9);
            Assert.Equal(TeUnfoldStrategyType.UserDefined, Bend(1).UnfoldStrategyType);
            Assert.Equal(3, Bend(1).BendSteps); // the rebuilt bend's, read from the host bend

            // Selecting the clean part shows its material name as editable in the property panel.
            session.InteractionResourceManager.SelectionManager.Select(new[] { CadPart(session) }); // clean again: the part's sheet data can be changed
            Assert.False(TcPropertyStateContainer.Instance.GetMapOf(TeContatinerContext.PropertyPanel)["MaterialName"].IsReadOnly);
        }
    }
}
