/*
 * Runs the DfM analyser end to end on parts built through DfMInput and checks what it reports.
 * Each test builds a part in a new window, runs "DFMAnlayserCommand" through TcAddInFixture, and
 * reads that window's problems by their task type ids and display parameters. Several tests then
 * pick a problem and inspect the TcDfMTool that becomes active, checking its rendering primitives
 * and readouts. Rule switches are shared state, so the test that turns a rule off turns it back on
 * in a finally block. Analyse bundles the build, run and read steps for rules that need only a yes
 * or no answer.
 */
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Display;
using Valdano.DradaRio.BoostDesign;
using Valdano.DradaRio.BoostDesign.DfmHighlightStrategy;
using Valdano.DradaRio.BoostDesign.DfMTaskPreExecution;
using Valdano.DradaRio.BoostDesign.Tasks;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Valdano.DradaRio.SpaceClaimAppFwWrappers;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.UndoRedoClientFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
using Xunit;

namespace BoostDesign.Tests
{
    /// <summary>
    /// Tests in the "AddIn" collection do not run in parallel with each other, and xUnit builds the
    /// collection's TcAddInFixture before it constructs this class.
    /// </summary>
    [Collection("AddIn")]
    public class DfMTests
    {
        /// <summary>
        /// The parameter is never used: asking for it is enough to have the fixture created before
        /// any test here runs.
        /// </summary>
        public DfMTests(TcAddInFixture addIn)
        {
        }

        [Fact]
        public void AnalyserReportsABendRadiusBelowTheMinimumWithItsValuesAndNothingOnAGoodPart()
        {
            // Problems are read per window, so each case builds its part in a fresh window.
            Window window = DfMInput.NewWindow();
            // The sheet is 2 mm thick and the bend's inner radius is 1 mm, so the radius is below
            // the minimum this test expects.
            DfMInput.BentPart(window, "Part", 0.002, 0.001);
            TcAddInFixture.Execute("DFMAnlayserCommand");

            TcProblem problem = DfMInput.Problems(window).Single();
            Assert.Equal("DFM_Bend_Minimum_InnerRadius_Problem", problem.ProblemId.TaskTypeID);
            // The parameters come in a fixed order: the bend's actual radius first, then the
            // minimum it should have.
            Assert.Equal(new[] { "1 mm", "2 mm" }, problem.DisplayNameParams);
            // The problem carries exactly one affected feature, the single bend of the part.
            Assert.Single(((TcDFMRulesParam)problem.AdditionalParams).AffectedFeatureList);

            // A second window with the radius raised to 2 mm, equal to the thickness, shows the
            // rule passes at equality. Its empty problem list also shows that the first window's
            // problem is not counted for it.
            Window good = DfMInput.NewWindow();
            DfMInput.BentPart(good, "Part", 0.002, 0.002);
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.Empty(DfMInput.Problems(good));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnalyserIsDisabledOnAnEmptyDocumentAndOnAnAssembly(bool assembly)
        {
            Window window = DfMInput.NewWindow();
            // With assembly false the window's document stays empty; with true it nests a part
            // under an "Assembly" part under the main part.
            if (assembly)
            {
                Part subAssembly = Part.Create(window.Document, "Assembly");
                Component.Create(window.Document.MainPart, subAssembly);
                Component.Create(subAssembly, DfMInput.BentPart(window, "Part", 0.002, 0.002));
            }

            // Update refreshes the command's state before IsEnabled is read; without it the
            // assertion would see stale state.
            Command command = Command.GetCommand("DFMAnlayserCommand");
            command.Update();
            Assert.False(command.IsEnabled);
        }

        [Theory]
        [InlineData("Gort", true)]
        [InlineData("Part", false)]
        public void PartNameRuleFlagsThePartNamedGort(string name, bool broken) =>
            Assert.Equal(broken, Analyse(name, 0.002, 0.002, 0.05, 0).Contains("DFM_Check_PartName_Problem"));

        // Picked, the part-name problem prepares nothing: no tool starts in the view.
        [Fact]
        public void PartNameProblemPickedShowsNothing()
        {
            // This analysis runs on a part named "Gort", so the part-name problem exists to be
            // picked.
            Analyse("Gort", 0.002, 0.002, 0.05, 0);
            DfMInput.Pick("DFM_Check_PartName_Problem");
            // No tool becomes active, so there is no highlight to show.
            Assert.Null(Window.ActiveWindow.ActiveTool);
        }

        [Theory]
        [InlineData(0.013, "3 mm")]
        [InlineData(0.03, null)]
        public void ClosestSeparationRuleFlagsParallelBendsCloserThanTheMinimum(double secondBendAt, string distance)
        {
            // The first bend is at 0 and the second at secondBendAt. At 0.013 the problem's first
            // parameter is "3 mm". At 0.03 there is no such problem: SingleOrDefault yields null,
            // and the ?. carries that null through to compare with the expected null.
            Window window = DfMInput.NewWindow();
            DfMInput.BentPart(window, "Part", 0.002, 0.002, 0.05, 0, secondBendAt);
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.Equal(distance, DfMInput.Problems(window).SingleOrDefault(p => p.ProblemId.TaskTypeID == "DFM_Bend_ClosestSeparation_Problem")?.DisplayNameParams[0]);
        }

        [Theory]
        [InlineData(3.5, true)]
        [InlineData(3.0, false)]
        public void MaximumBendLengthRuleFlagsABendLongerThanTheWidestMachine(double bendLength, bool broken) =>
            Assert.Equal(broken, Analyse("Part", 0.002, 0.002, bendLength, 0).Contains("DFM_Max_BendLength_Problem"));

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void PartUnfoldRuleFlagsAPartThatIsNotSheetMetal(bool sheetMetal, bool broken)
        {
            Window window = DfMInput.NewWindow();
            Part part = DfMInput.BentPart(window, "Part", 0.002, 0.002);
            if (!sheetMetal)
            {
                // Clearing SheetMetal leaves a part that is no longer sheet metal, which is what
                // the unfold rule must catch.
                part.SheetMetal = null;
            }

            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.Equal(broken, DfMInput.ProblemIds(window).Contains("DFM_Part_Unfold_Problem"));
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void DifferentFormDirectionRuleFlagsFormsMadeToBothSides(bool secondDown, bool broken)
        {
            Window window = DfMInput.NewWindow();
            Part part = DfMInput.BentPart(window, "Part", 0.002, 0.002);
            // The first form goes up. The second goes down only when secondDown is set, and only
            // that mix of directions is a problem.
            DfMInput.Form(part, 0.05, false);
            DfMInput.Form(part, 0.08, secondDown);
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.Equal(broken, DfMInput.ProblemIds(window).Contains("DFM_Form_Different_Direction_Problem"));
            if (broken)
            {
                DfMInput.Pick("DFM_Form_Different_Direction_Problem");
                // The cast fails unless picking the problem made a TcDfMTool active.
                var tool = Assert.IsType<TcDfMTool>(window.ActiveTool);
                Assert.NotEmpty(tool.Rendering.Primitives);
                // This rule's highlight draws geometry but has no value to show, so it has no
                // readouts.
                Assert.Empty(tool.Readouts);
            }
        }

        [Theory]
        [InlineData(0.003, "3 mm")]
        [InlineData(0.002, null)]
        public void BendInnerRadiusRuleFlagsABendWhoseRadiusDiffersFromTheManufacturingRadius(double manufacturingRadius, string allowed)
        {
            Window window = DfMInput.NewWindow();
            // The bend is 2 mm in radius. Its MANUFACTURING_BEND_RADIUS attribute of 3 mm is
            // flagged, with "3 mm" as the second parameter. An attribute of 2 mm matches the bend
            // and produces no problem, so the lookup gives null.
            DfMInput.BentPart(window, "Part", 0.002, 0.002).SheetMetal.Bends.Single().SetNumberAttribute("MANUFACTURING_BEND_RADIUS", manufacturingRadius);
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.Equal(allowed, DfMInput.Problems(window).SingleOrDefault(p => p.ProblemId.TaskTypeID == "DFM_Bend_InnerRadius_Problem")?.DisplayNameParams[1]);
        }

        [Theory]
        [InlineData(0.003, 3.0, true)]
        [InlineData(0.002, 0.05, false)]
        public void PartThicknessRuleFlagsABendNeedingMorePressForceThanTheStrongestCell(double thickness, double bendLength, bool broken) =>
            Assert.Equal(broken, Analyse("Part", thickness, thickness, bendLength, 0).Contains("DFM_Part_Thickness_Problem"));

        // A 2 m beam of 3 mm sheet, flanges 50 | 20 mm: with or without the sheet's side face at the bend, the bend gets its
        // tools, the part is valid and unfolds, and the thickness rule finds the press force the bend needs too high; its
        // problem, picked, shows the thickness.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PartThicknessRuleChecksTheBeamWhoseSideFaceIsNoFlange(bool sideFace)
        {
            Window window = DfMInput.NewWindow();
            // The flange is 20 mm, the sheet 3 mm thick and the part 2.0 deep. Only sideFace
            // changes between the cases, and every assertion below must hold for both.
            DfMInput.FlangedPart(window, 0.02, thickness: 0.003, depth: 2.0, sideFace: sideFace);
            TcAddInFixture.Execute("DFMAnlayserCommand");

            TcCADPart cadPart = DfMInput.Session(window).DataScope.GetPDMObject<TcCADPart>();
            // These are the punch and die the analyser assigns to the bend itself. No tool types
            // are passed to FlangedPart here.
            Assert.Equal(new[] { "P-88-R08", "D-V8-88" }, new[] { cadPart.Bends.Single().UpperToolType, cadPart.Bends.Single().LowerToolType });
            // The part must be valid and unfold, so the thickness problem is the only thing under
            // test.
            Assert.True(cadPart.IsValid && cadPart.HasValidUnfold());
            // The thickness problem reports the sheet thickness and the press force the bend
            // needs, "1300 kN".
            Assert.Equal(new[] { "3 mm", "1300 kN" }, DfMInput.Problems(window).Single(p => p.ProblemId.TaskTypeID == "DFM_Part_Thickness_Problem").DisplayNameParams);

            DfMInput.Pick("DFM_Part_Thickness_Problem");
            Readout readout = Assert.IsType<TcDfMTool>(window.ActiveTool).Readouts.Single();
            // The picked problem's single readout field shows the thickness through a
            // TcValueConverter.
            Assert.Equal("3 mm", Assert.IsAssignableFrom<TcValueConverter>(readout.Fields.Single().Converter).Text);
        }

        [Theory]
        [InlineData(0.001, true)]
        [InlineData(0.05, false)]
        public void MinimumFlangeLengthRuleFlagsAFlangeShorterThanTheDieNeeds(double flange, bool broken)
        {
            Window window = DfMInput.NewWindow();
            DfMInput.FlangedPart(window, flange, lowerToolType: "D-V8-88"); // the die the user fixed, whatever the flange
            TcAddInFixture.Execute("DFMAnlayserCommand");
            // With the die fixed, a 1 mm flange is too short and a 50 mm flange is long enough.
            Assert.Equal(broken, DfMInput.ProblemIds(window).Contains("DFM_Minimum_Flange_Length_Problem"));
        }

        [Theory]
        [InlineData("P-R5", true)]
        [InlineData("P-88-R08", false)]
        public void ToolTypeAssignmentRuleFlagsAnUpperToolThatDoesNotFitTheBend(string upperToolType, bool broken)
        {
            Window window = DfMInput.NewWindow();
            // The second argument is the upper tool type. "P-R5" does not fit the bend, while
            // "P-88-R08" does; it is the punch the analyser chose for itself in the beam test
            // above.
            DfMInput.FlangedPart(window, 0.05, upperToolType);
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.Equal(broken, DfMInput.ProblemIds(window).Contains("DFM_Check_ToolType_Assignment_Problem"));
        }

        // The page of the upper tool categories selects the category of the bend's upper tool (P-88-R08 is a P88), one of its choices.
        [Fact]
        public void UpperToolCategoryPageSelectsTheCategoryOfTheBendsUpperTool()
        {
            Window window = DfMInput.NewWindow();
            DfMInput.FlangedPart(window, 0.05, "P-88-R08");
            TcAddInFixture.Execute("DFMAnlayserCommand");
            TcCADBendFeature bend = DfMInput.Session(window).DataScope.GetPDMObject<TcCADPart>().Bends.Single();
            // The generator is registered under its interface. The cast to TcUserTaskGenerator
            // reaches its provider repository, where the upper-tool-category provider is looked up
            // by task type id.
            var generator = (TcUserTaskGenerator)TcComponentRegistry.Instance.GetRegisteredComponent<Valdano.DradaRio.CoreComponents.Interface.UserTaskFramework.TiUserTaskGenerator>();
            var provider = generator.UserTaskInfoProviderRepository.GetProvider(new TcTaskTypeIdentification("Provide_Upper_Tool_Categories_Task"));
            // The parameter holds no PDM objects, index 0, the single bend, and the bend's own
            // upper and lower tool types, so the provider must take the category from the bend's
            // punch.
            var param = new TcCADToolTypesTaskParam(new Valdano.DradaRio.ProcessDataModel.TcPDMObject[0], 0, new[] { bend }, bend.UpperToolType, bend.LowerToolType);

            // For "P-88-R08" the provider selects the category "P88".
            Assert.Equal("P88", provider.GetSelectedUserInput(param));
        }

        [Fact]
        public void ToolTypeAssignmentRuleFlagsADieTooWideForTheFlange()
        {
            // With the same D-V8-88 die, a 3 mm flange is flagged as too narrow for it and a 50 mm
            // flange is not. Each case uses its own window so each has its own problem list.
            Window window = DfMInput.NewWindow();
            DfMInput.FlangedPart(window, 0.003, lowerToolType: "D-V8-88");
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.Contains("DFM_Check_ToolType_Assignment_Problem", DfMInput.ProblemIds(window));
            Window other = DfMInput.NewWindow();
            DfMInput.FlangedPart(other, 0.05, lowerToolType: "D-V8-88");
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.DoesNotContain("DFM_Check_ToolType_Assignment_Problem", DfMInput.ProblemIds(other));
        }

        [Fact]
        public void RuleCommandsSwitchRulesOffAndTheAnalyserLeavesThemOut()
        {
            // Execute returns the command it ran. The first run switches every rule off, and the
            // single rule commands uncheck with it. The second run switches them all on again,
            // which later tests rely on.
            Command all = TcAddInFixture.Execute("AllDFMRulesCommand");
            Assert.False(all.IsChecked);
            Assert.False(Command.GetCommand("PartUnfoldRuleCommand").IsChecked);
            TcAddInFixture.Execute("AllDFMRulesCommand");
            Assert.True(Command.GetCommand("PartUnfoldRuleCommand").IsChecked);

            // Switching one rule off leaves "all" unchecked once Update has refreshed its state.
            TcAddInFixture.Execute("BendMinimumInnerRadiusRuleCommand");
            all.Update();
            Assert.False(all.IsChecked);
            try
            {
                // A 1 mm radius on a 2 mm sheet is flagged when the rule is on, as in the first
                // test, so its absence here shows that a switched-off rule is skipped.
                Assert.DoesNotContain("DFM_Bend_Minimum_InnerRadius_Problem", Analyse("Part", 0.002, 0.001, 0.05, 0));
            }
            finally
            {
                // The finally block turns the rule back on even if the assertion fails, so later
                // tests in the collection still see the rule active.
                TcAddInFixture.Execute("BendMinimumInnerRadiusRuleCommand");
            }
        }

        [Fact]
        public void DfMToolCommandMakesTheDfMToolActiveOnce()
        {
            Window window = DfMInput.NewWindow();
            // The command is run twice. The second run must keep the same tool instance active
            // rather than replace it or switch it off, and the command stays checked.
            Command command = TcAddInFixture.Execute("DfMToolCmd");
            Tool tool = window.ActiveTool;
            TcAddInFixture.Execute("DfMToolCmd");

            Assert.IsType<TcDfMTool>(tool);
            Assert.Same(tool, window.ActiveTool);
            Assert.True(command.IsChecked);
        }

        [Fact]
        public void AnalysingTheMendedPartClearsItsProblem()
        {
            Window window = DfMInput.NewWindow();
            // A 2 mm sheet with a 1 mm radius gives one radius problem.
            Part part = DfMInput.BentPart(window, "Part", 0.002, 0.001);
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.NotEmpty(DfMInput.Problems(window));

            // The radius is raised to match the thickness. The second analysis must replace the
            // earlier problem list, not add to it, for the list to end up empty.
            part.SheetMetal.Bends.Single().InnerRadius = 0.002;
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.Empty(DfMInput.Problems(window));
        }

        [Fact]
        public void RadiusProblemHighlightMarksTheBendFaceWithAReadoutOfItsValue()
        {
            Window window = DfMInput.NewWindow();
            Part part = DfMInput.BentPart(window, "Part", 0.002, 0.001);
            TcAddInFixture.Execute("DFMAnlayserCommand");

            var param = (TcDFMRulesParam)DfMInput.Problems(window).Single().AdditionalParams;
            // The highlight info is built directly from the problem's parameter, apart from the
            // pick path checked below.
            TsDfmHighlightInfo info = new TcDfmInnerRadiusRulePreExecution().GetHighlightInfo(param);
            // The highlighted face is the first face of the part's only bend, the same object as
            // in the design.
            Assert.Same(part.SheetMetal.Bends.Single().Faces[0], info.Faces.Single().DesignFace);
            Assert.Equal("1 mm", info.Readouts[DFMResource.DFM_RULE_DISPLAYTEXT_RADIUS].Value);

            DfMInput.Pick(DfMInput.ProblemIds(window).Single());
            var tool = Assert.IsType<TcDfMTool>(window.ActiveTool);
            Assert.NotEmpty(tool.Rendering.Primitives);
            Readout readout = tool.Readouts.Single();
            // The radius readout points to the bend face with a leader, and its label is the
            // radius display text.
            Assert.True(readout.UseLeader);
            Assert.Equal(DFMResource.DFM_RULE_DISPLAYTEXT_RADIUS, readout.Fields.Single().Label);
            Assert.Equal("1 mm", Assert.IsAssignableFrom<TcValueConverter>(readout.Fields.Single().Converter).Text);
        }

        [Fact]
        public void SeparationProblemHighlightSpansTheGapBetweenTheBendsWithItsReadout()
        {
            Window window = DfMInput.NewWindow();
            DfMInput.BentPart(window, "Part", 0.002, 0.002, 0.05, 0, 0.013);
            TcAddInFixture.Execute("DFMAnlayserCommand");

            var param = (TcDFMRulesParam)DfMInput.Problems(window).Single().AdditionalParams;
            // The separation highlight covers both bends and carries the 3 mm gap as its distance
            // readout.
            TsDfmHighlightInfo info = new TcDfmBendClosestSeparationsRulePreExecution().GetHighlightInfo(param);
            Assert.Equal(2, info.SheetMetalBends.Count());
            Assert.Equal("3 mm", info.Readouts[DFMResource.DFM_RULE_DISPLAYTEXT_DISTANCE].Value);

            DfMInput.Pick("DFM_Bend_ClosestSeparation_Problem");
            Readout readout = Assert.IsType<TcDfMTool>(window.ActiveTool).Readouts.Single();
            // The readout has no leader. The distance from its position to its target point is the
            // 3 mm gap (0.003 m), checked to 9 decimal places.
            Assert.False(readout.UseLeader);
            Assert.Equal(0.003, (readout.TargetPoint.Value - readout.Position).Magnitude, 9);
        }

        [Theory]
        [InlineData(TeDFMErrorType.Error, "DFM_Technology_Template_Problem")]
        [InlineData(TeDFMErrorType.ErrorWithSolution, "DFM_Technology_Template_Problem_With_Solution")]
        public void TemplateRuleReportsItsProblemAndItsHighlightMarksTheFaces(TeDFMErrorType errorType, string problemId)
        {
            Window window = DfMInput.NewWindow();
            Part part = DfMInput.BentPart(window, "Part", 0.002, 0.002);
            // The template parameter is built by hand and queued as a
            // "DFM_Technology_Template_Solution" task, without running the analyser. The error
            // type alone chooses which of the two problem ids is reported.
            var param = new TcTemplateDfMRulesParam
            {
                IsRuleFailed = true,
                ProblemName = "Hole too close to the edge",
                DFMErrorType = errorType,
                AffectedFeatures = new object[] { new TcFace(part.Bodies[0].Faces.Single()) },
                ProblemViewStrategy = TeProblemViewStrategy.Highlight
            };
            DfMInput.Session(window).TaskFactory.CreateAndQueueTask(new TcTaskTypeIdentification("DFM_Technology_Template_Solution"), param);

            TcProblem problem = DfMInput.Problems(window).Single();
            Assert.Equal(problemId, problem.ProblemId.TaskTypeID);
            // The problem's only display parameter is the rule's ProblemName.
            Assert.Equal(new[] { "Hole too close to the edge" }, problem.DisplayNameParams);

            DfMInput.Pick(problemId);
            // One affected face gives one primitive in the tool's rendering.
            Assert.Single(Assert.IsType<TcDfMTool>(window.ActiveTool).Rendering.Primitives);
        }

        [Fact]
        public void TemplateRuleHighlightShowsTheGraphicMadeOfTheOffendingBend()
        {
            Window window = DfMInput.NewWindow();
            Part part = DfMInput.BentPart(window, "Part", 0.002, 0.002);
            // The bend is wrapped as a feature, and the same array serves both as the affected
            // features and as the source of the prebuilt mesh graphics.
            object[] bend = { new TcModelerPart(part).GetSheetMetalBends().Single() };
            var param = new TcTemplateDfMRulesParam
            {
                IsRuleFailed = true,
                AffectedFeatures = bend,
                Graphics = TcDfmPrimitiveGenerator.CreateMeshPrimitiveGraphics(new TsDfmHighlightInfo(bend)),
                ProblemViewStrategy = TeProblemViewStrategy.HighlightAndZoom
            };
            DfMInput.Session(window).TaskFactory.CreateAndQueueTask(new TcTaskTypeIdentification("DFM_Technology_Template_Solution"), param);

            DfMInput.Pick("DFM_Technology_Template_Problem");
            Graphic rendering = Assert.IsType<TcDfMTool>(window.ActiveTool).Rendering;
            // The tool shows the very graphic handed in on the parameter (Assert.Same); it does
            // not build one of its own.
            Assert.Same(param.Graphics.Graphic, rendering);
            Assert.Single(rendering.Graphics.SelectMany(g => g.Primitives));
        }

        [Fact]
        public void EachViolationOfARuleIsItsOwnProblem()
        {
            Window window = DfMInput.NewWindow();
            // A 3 mm sheet with 2 mm radius bends at 0 and 0.05 puts both bends below the minimum.
            Part part = DfMInput.BentPart(window, "Part", 0.003, 0.002, 0.05, 0, 0.05);
            TcAddInFixture.Execute("DFMAnlayserCommand");

            // Each problem names exactly one bend. The bends listed in problem order must equal
            // the part's bends in order, so each bend yields its own problem.
            var affected = DfMInput.Problems(window).Where(p => p.ProblemId.TaskTypeID == "DFM_Bend_Minimum_InnerRadius_Problem")
                .Select(p => ((TcSheetMetalBend)((TcDFMRulesParam)p.AdditionalParams).AffectedFeatureList.Single()).SheetMetalBend);
            Assert.Equal(part.SheetMetal.Bends, affected);
        }

        [Fact]
        public void BendInnerRadiusRuleFlagsABendThatItsRadiusPunchFormsToAnotherRadius()
        {
            Window window = DfMInput.NewWindow();
            // The bend has a 2 mm radius but the "P-R5" punch forms 5 mm, so the problem's
            // parameters are the bend's radius and then the punch's radius.
            DfMInput.FlangedPart(window, 0.05, "P-R5");
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.Equal(new[] { "2 mm", "5 mm" }, DfMInput.Problems(window).Single(p => p.ProblemId.TaskTypeID == "DFM_Bend_InnerRadius_Problem").DisplayNameParams);
        }

        [Fact]
        public void TemplateRuleOfTheRuleListFlagsAPartWithMoreFeaturesThanItAllowsAndIsListedAmongTheMoreRules()
        {
            Window window = DfMInput.NewWindow();
            // The template rule's problem text carries its limit of 4. With FormedPart(window, 4)
            // the rule fails, and picking its problem draws 5 primitives.
            DfMInput.FormedPart(window, 4);
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.Equal(new[] { "More than 4 bends and forms" }, DfMInput.Problems(window).Single(p => p.ProblemId.TaskTypeID == "DFM_Technology_Template_Problem").DisplayNameParams);
            DfMInput.Pick("DFM_Technology_Template_Problem");
            Assert.Equal(5, Assert.IsType<TcDfMTool>(window.ActiveTool).Rendering.Graphics.SelectMany(g => g.Primitives).Count());

            Window fewer = DfMInput.NewWindow();
            // With FormedPart(fewer, 3) the same rule passes.
            DfMInput.FormedPart(fewer, 3);
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.DoesNotContain("DFM_Technology_Template_Problem", DfMInput.ProblemIds(fewer));
            // The rule comes from the rule repository and is not hard coded, so it is found by
            // name among the non-hard-coded rules.
            Assert.Contains("MaximumFeaturesTemplateRule", TcDfMRuleRepository.Instance.AllRules.Where(rule => !rule.IsHardCodedRule).Select(rule => rule.Name));
        }

        [Fact]
        public void AChangeInOneDocumentLeavesAnotherDocumentsProblems()
        {
            Window untouched = DfMInput.NewWindow();
            // A 3 mm sheet with a 3.0 bend raises the thickness problem in the first window.
            DfMInput.BentPart(untouched, "Part", 0.003, 0.003, 3.0);
            TcAddInFixture.Execute("DFMAnlayserCommand");
            Assert.Contains("DFM_Part_Thickness_Problem", DfMInput.ProblemIds(untouched));

            Window changed = DfMInput.NewWindow();
            DfMInput.BentPart(changed, "Part", 0.002, 0.002);
            // An undo checkpoint is made after building a part in the second document. The first
            // document's part must stay valid and keep its problem through it.
            TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoClientManager>().CreateCheckPoint("Pull");

            Assert.True(DfMInput.Session(untouched).DataScope.GetPDMObject<TcCADPart>().IsValid);
            Assert.Contains("DFM_Part_Thickness_Problem", DfMInput.ProblemIds(untouched));
        }

        /// <summary>
        /// Builds a part in a new window, runs the analyser and returns the problem ids as a list
        /// so callers can check with Contains. Because bendsAt is a params array, passing 0 gives
        /// one bend at 0.
        /// </summary>
        private static List<string> Analyse(string name, double thickness, double radius, double depth, params double[] bendsAt)
        {
            Window window = DfMInput.NewWindow();
            DfMInput.BentPart(window, name, thickness, radius, depth, bendsAt);
            TcAddInFixture.Execute("DFMAnlayserCommand");
            return DfMInput.ProblemIds(window).ToList();
        }
    }
}
