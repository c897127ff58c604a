/*
 * Drives the 2D technology tools (foil removal, laser preparation, hatch and baseline face
 * definition, processing types) through their commands, typed option text and simulated mouse
 * input, then checks the curves and attributes they write. Each test runs on a fresh
 * TwoDTechnologyInput, because xUnit builds a new class instance per test, and Dispose closes it
 * afterwards. Click presets the preselection and replays move, down and up along a ray from
 * TwoDTechnologyInput.Ray, so the active tool sees the given object as the one under the cursor.
 * Tool is read again at every use because executing a command replaces the active tool. Lengths
 * are in metres.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Xunit;
using Point = SpaceClaim.Api.V16.Geometry.Point;

namespace BoostDesign.Tests
{
    [Collection("AddIn")]
    public class TwoDTechnologyTests : IDisposable
    {
        private readonly TwoDTechnologyInput mInput = new TwoDTechnologyInput();

        public TwoDTechnologyTests(TcAddInFixture addIn)
        {
        }

        public void Dispose() => mInput.Close();

        private static Tool Tool => Window.ActiveWindow.ActiveTool;

        private static void EnterText(string commandName, string text) => Command.GetCommand(commandName).EnterText(text);

        /// <summary>
        /// The preselection is set before the mouse events so the tool reads it on MouseMove;
        /// passing null clears any left from an earlier click. The screen point stays empty because
        /// the ray carries the position.
        /// </summary>
        private static void Click(double x, double y, IDocObject preselection = null)
        {
            Window.ActiveWindow.ActiveContext.Preselection = preselection;
            Tool.MouseMove(System.Drawing.Point.Empty, TwoDTechnologyInput.Ray(x, y), MouseButtons.None);
            Tool.MouseDown(System.Drawing.Point.Empty, TwoDTechnologyInput.Ray(x, y), MouseButtons.Left);
            Tool.MouseUp(System.Drawing.Point.Empty, TwoDTechnologyInput.Ray(x, y), MouseButtons.Left);
        }

        /// <summary>
        /// Curves without the attribute fail TryGetTextAttribute and are left out, as are curves
        /// whose value differs.
        /// </summary>
        private List<DesignCurve> CurvesOf(string attribute, string value) =>
            mInput.Part.Curves.Where(c => c.TryGetTextAttribute(attribute, out string v) && v == value).ToList();

        [Fact]
        public void FoilRemovalImprintsTheChainedProfileWhereTheUserClicks()
        {
            TcAddInFixture.Execute("FoilRemovalCmd");
            EnterText("FoilRemovalSetHeightCmd", "20 mm");
            EnterText("FoilRemovalSetQtyCmd", "2");
            EnterText("FoilRemovalSetUpperRadiusCmd", "1 mm");
            Click(0.01, 0.01);

            Assert.NotNull(Tool.Rendering);
            var profile = CurvesOf("PROCESS_TYPE", "Foil_Removal");
            // Each tooth: two flanks, its apex rounded by the upper radius and half a root at each end by the lower radius (2 mm).
            Assert.Equal(10, profile.Count);
            // Radii are rounded to 9 digits to absorb floating-point noise: two 1 mm apex arcs,
            // one per tooth, and four 2 mm root arcs.
            Assert.Equal(new[] { 0.001, 0.001, 0.002, 0.002, 0.002, 0.002 }, profile.Select(c => c.Shape.Geometry).OfType<Circle>().Select(c => Math.Round(c.Radius, 9)).OrderBy(r => r));
            var points = profile.SelectMany(c => new[] { c.Shape.StartPoint, c.Shape.EndPoint, CurveSegment.Create(c.Shape).MidPoint }).ToList();
            // The click point, lifted to the plate thickness, must be a start, end or mid point of
            // some profile piece.
            Assert.Contains(points, p => (p - Point.Create(0.01, 0.01, TwoDTechnologyInput.Thickness)).Magnitude < 1e-9);
            // The profile spans the entered 20 mm height in Y.
            Assert.Equal(0.02, points.Max(p => p.Y) - points.Min(p => p.Y), 9);
        }

        [Theory]
        [InlineData("FoilRemovalSetHeightCmd", "40 mm", 0.04)]
        [InlineData("FoilRemovalSetHeightCmd", "41 mm", 0.01)]
        [InlineData("FoilRemovalSetLowerRadiusCmd", "10 mm", 0.01)]
        [InlineData("FoilRemovalSetLowerRadiusCmd", "11 mm", 0.002)]
        [InlineData("FoilRemovalSetHeightCmd", "high", 0.01)]
        [InlineData("FoilRemovalSetQtyCmd", "many", 3)]
        public void FoilRemovalOptionsKeepTheirLimits(string commandName, string text, double expected)
        {
            TcAddInFixture.Execute("FoilRemovalCmd");
            EnterText(commandName, text);
            var data = ((TcFoilRemovalTool)Tool).ProfileData;
            // Out-of-range or unreadable text leaves the value the tool had: 40 mm height is taken
            // and 41 mm keeps 0.01; 10 mm lower radius is taken and 11 mm keeps 0.002; "many"
            // keeps 3 pieces.
            Assert.Equal(expected, commandName == "FoilRemovalSetHeightCmd" ? data.Height : commandName == "FoilRemovalSetQtyCmd" ? data.Quantity : data.LowerRadius, 9);
        }

        [Fact]
        public void FoilRemovalPatternDraggedByTheUserFitsWholeProfilesIntoTheDrag()
        {
            TcAddInFixture.Execute("FoilRemovalCmd");
            TcAddInFixture.Execute("FoilRemovalDefinePatternCommand");
            // In this mode the drag sets the count, so the quantity option is hidden and a plain
            // click imprints nothing.
            Assert.True(((TcFoilRemovalToolViewModel)((TcFoilRemovalTool)Tool).DataContext).DefineThroughClicks);
            Assert.False(Command.GetCommand("FoilRemovalSetQtyCmd").IsVisible);
            Click(0.01, 0.01);
            Assert.Empty(CurvesOf("PROCESS_TYPE", "Foil_Removal"));

            Tool.ClickStart(System.Drawing.Point.Empty, TwoDTechnologyInput.Ray(0.01, 0.01));
            Tool.ClickMove(System.Drawing.Point.Empty, TwoDTechnologyInput.Ray(0.04, 0.01));
            // While dragging, the tool already shows a preview.
            Assert.NotNull(Tool.Rendering);
            Tool.ClickEnd(System.Drawing.Point.Empty, TwoDTechnologyInput.Ray(0.04, 0.01));

            // Three whole 8.4 mm periods (a 10 mm tooth with 2 mm roots: four pieces) fit into the 30 mm drag.
            var profile = CurvesOf("PROCESS_TYPE", "Foil_Removal");
            // 30 mm divided by 8.4 mm gives 3 whole periods with 4.8 mm left over; a fourth would
            // need 33.6 mm. Three periods of four pieces give 12 curves.
            Assert.Equal(12, profile.Count);
            // Every piece starts inside the dragged span from 0.01 to 0.04, with a 1e-9 tolerance
            // at its low end.
            Assert.All(profile, c => Assert.InRange(c.Shape.StartPoint.X, 0.01 - 1e-9, 0.04));

            // A second click that is not dragged imprints nothing.
            Tool.ClickStart(System.Drawing.Point.Empty, TwoDTechnologyInput.Ray(0.01, 0.03));
            Tool.ClickEnd(System.Drawing.Point.Empty, TwoDTechnologyInput.Ray(0.01, 0.03));
            Assert.Equal(12, CurvesOf("PROCESS_TYPE", "Foil_Removal").Count);
        }

        [Fact]
        public void FoilRemovalJustAttributeTurnsTheClickedContourIntoFoilRemoval()
        {
            var corners = new[] { Point.Create(0.01, 0.01, 0.002), Point.Create(0.03, 0.01, 0.002), Point.Create(0.03, 0.02, 0.002) };
            // The index (i + 1) % 3 joins the last corner back to the first, so the three segments
            // form a closed triangle.
            var contour = corners.Select((p, i) => DesignCurve.Create(mInput.Part, CurveSegment.Create(p, corners[(i + 1) % 3]))).ToList();
            TcAddInFixture.Execute("FoilRemovalCmd");
            TcAddInFixture.Execute("FoilRemovalJustAttributeCommand");
            // This mode only retags an existing contour, so the height option is hidden.
            Assert.False(Command.GetCommand("FoilRemovalSetHeightCmd").IsVisible);
            Click(0.02, 0.01, contour[0]);

            // Clicking one segment takes the whole closed chain: all three originals are deleted.
            Assert.All(contour, c => Assert.True(c.IsDeleted));
            Assert.Equal(3, CurvesOf("PROCESS_TYPE", "Foil_Removal").Count);
            // The part holds only the three retagged replacements, with no curves besides them.
            Assert.Equal(3, mInput.Part.Curves.Count);
        }

        [Fact]
        public void FoilRemovalOverAnExistingCurveHonoursTheIntersectionCheck()
        {
            var curve = DesignCurve.Create(mInput.Part, CurveSegment.Create(Point.Create(0, 0.012, 0.002), Point.Create(0.03, 0.012, 0.002)));
            var other = DesignCurve.Create(mInput.Part, CurveSegment.Create(Point.Create(0, 0.045, 0.002), Point.Create(0.03, 0.045, 0.002)));
            TcAddInFixture.Execute("FoilRemovalCmd");
            // The intersection check starts switched on.
            Assert.True(Command.GetCommand("FoilRemovalEnableIntersectionCmd").IsChecked);
            Click(0.01, 0.01, curve);
            // With the check on, the click at y 0.01, off the curve at y 0.012, imprints nothing.
            Assert.Empty(CurvesOf("PROCESS_TYPE", "Foil_Removal"));

            // Clicked on the curve, the profile (12 pieces) stands on it and crosses nothing: imprinted with the curve, which its copy replaces.
            Click(0.01, 0.012, curve);
            Assert.Equal(13, CurvesOf("PROCESS_TYPE", "Foil_Removal").Count);
            Assert.True(curve.IsDeleted);
            // 13 tagged curves plus the untouched curve at y 0.045 give 14.
            Assert.Equal(14, mInput.Part.Curves.Count);

            // With the check off, a profile that crosses a curve is imprinted all the same.
            TcAddInFixture.Execute("FoilRemovalEnableIntersectionCmd");
            Click(0.01, 0.043, other);
            // 13 more tagged curves: 12 profile pieces plus the copy of the crossed curve.
            Assert.Equal(26, CurvesOf("PROCESS_TYPE", "Foil_Removal").Count);
            // The part count equals the tagged count, so the crossed curve was replaced by its
            // copy as well.
            Assert.Equal(26, mInput.Part.Curves.Count);
        }

        [Fact]
        public void LaserPreparationNumbersTheClickedContourAndDeletesItAgain()
        {
            TcAddInFixture.Execute("LaserPreparationCmd");
            var edge = mInput.HoleEdges[0];
            Click(0.045, 0.02, edge);

            foreach (var holeEdge in mInput.HoleEdges)
            {
                // Every edge of the clicked hole's loop gets the sequence number and orientation,
                // not just the clicked edge.
                Assert.Equal("1", holeEdge.TextAttributes["SEQ_NUMBER"]);
                Assert.Equal("CLOCKWISE", holeEdge.TextAttributes["LASER_CONTOUR_ORIENTATION"]);
            }

            // The click position is stored only on the clicked edge, here 0.005 for the click at
            // (0.045, 0.02).
            Assert.Equal(0.005, edge.NumberAttributes["CLICKED_POSITION"], 9);
            // The tool advances to the next number, ready for the next contour.
            Assert.Equal(2, ((TcLaserPreparationTool)Tool).DataContext.SequenceNumber);

            TcAddInFixture.Execute("LaserPreparationDeleteFromSequenceCmd");
            // In delete mode the same click removes the contour from the sequence.
            Click(0.045, 0.02, edge);
            // Gone with their propagated copies.
            Assert.All(mInput.HoleEdges, e => Assert.Empty(e.TextAttributes));
            Assert.Empty(edge.NumberAttributes);
        }

        [Fact]
        public void LaserPreparationOptionsMoveTheStartTurnTheContourAndMarkTheOuterLoop()
        {
            TcAddInFixture.Execute("LaserPreparationCmd");
            var outer = mInput.Loop(0);
            Click(0.03, 0.0, outer[0]);
            // A click on the outer loop marks every edge of that loop as outer.
            Assert.All(outer, e => Assert.Equal("True", e.TextAttributes["LASER_CONTOUR_OUTER_LOOP"]));
            Assert.Equal(0.03, outer[0].NumberAttributes["CLICKED_POSITION"], 9);
            // The outer contour keeps the orientation the user chose; the opposite one is propagated apart from it.
            Assert.All(outer, e => Assert.Equal("CLOCKWISE", e.TextAttributes["LASER_CONTOUR_ORIENTATION"]));
            Assert.All(outer, e => Assert.Equal("COUNTER_CLOCKWISE", e.TextAttributes[TcModelerEntity.PropagatedPrefix + "LASER_CONTOUR_ORIENTATION"]));
            // The outer contour gets no sequence number.
            Assert.False(outer[0].TextAttributes.ContainsKey("SEQ_NUMBER"));

            var hole = mInput.HoleEdges;
            Click(0.045, 0.02, hole[0]);
            TcAddInFixture.Execute("LaserPreparationChangeStartPositionCmd");
            Click(0.06, 0.03, hole[1]);
            // Changing the start position moves the click position from one edge of the hole to
            // another; the old edge loses it entirely.
            Assert.False(hole[0].NumberAttributes.ContainsKey("CLICKED_POSITION"));
            Assert.Equal(0.01, hole[1].NumberAttributes["CLICKED_POSITION"], 9);

            TcAddInFixture.Execute("LaserPreparationChangeContourOrientationCmd");
            Click(0.06, 0.03, hole[1]);
            Assert.All(hole, e => Assert.Equal("COUNTER_CLOCKWISE", e.TextAttributes["LASER_CONTOUR_ORIENTATION"]));
            // Turning the contour changes its orientation but keeps its sequence number.
            Assert.Equal("1", hole[2].TextAttributes["SEQ_NUMBER"]);
        }

        [Fact]
        public void LaserPreparationTurnsTheOuterContourAndItsPropagatedOrientation()
        {
            TcAddInFixture.Execute("LaserPreparationCmd");
            var outer = mInput.Loop(0);
            Click(0.03, 0.0, outer[0]);
            TcAddInFixture.Execute("LaserPreparationChangeContourOrientationCmd");
            Click(0.03, 0.0, outer[0]);

            Assert.All(outer, e => Assert.Equal("COUNTER_CLOCKWISE", e.TextAttributes["LASER_CONTOUR_ORIENTATION"]));
            // Turning the outer contour swaps both orientations, so its own and its propagated
            // value stay opposite.
            Assert.All(outer, e => Assert.Equal("CLOCKWISE", e.TextAttributes[TcModelerEntity.PropagatedPrefix + "LASER_CONTOUR_ORIENTATION"]));
        }

        [Fact]
        public void LaserPreparationInsertsAContourAfterTheReferenceElement()
        {
            // A second plate is used so that several loops can be sequenced at once.
            var plate = new TwoDTechnologyInput(0.02, 0.05, 0.08);
            TcAddInFixture.Execute("LaserPreparationCmd");
            Click(0.015, 0.02, plate.Loop(1)[0]);
            Click(0.075, 0.02, plate.Loop(3)[0]);
            TcAddInFixture.Execute("LaserPreparationSelectReferenceElementCmd");
            Click(0.015, 0.02, plate.Loop(1)[0]);
            // Selecting loop 1 as reference makes the next number 2 and switches the tool to
            // sequence editing.
            Assert.Equal(2, ((TcLaserPreparationTool)Tool).DataContext.SequenceNumber);
            Assert.True(Command.GetCommand("LaserPreparationEditSequenceCmd").IsChecked);
            Click(0.045, 0.02, plate.Loop(2)[0]);

            // Loop 2 is inserted after loop 1 and takes number 2, and loop 3 moves from 2 to 3.
            Assert.Equal(new[] { "1", "2", "3" }, new[] { 1, 2, 3 }.Select(i => plate.Loop(i)[1].TextAttributes["SEQ_NUMBER"]));
            // Dispose closes only mInput, so this plate is closed here.
            plate.Close();
        }

        [Fact]
        public void HatchDefinitionGivesAPickedFaceTheHatchData()
        {
            TcAddInFixture.Execute("DefineHatchCommand");
            // With a face picked and no active sketch datum, the offset option is hidden.
            Assert.False(Command.GetCommand("SetHatchingOffsetCmd").IsVisible);
            Click(0.01, 0.01, mInput.Top);
            Assert.Equal("true", mInput.Top.TextAttributes["TRHatchDefinition"]);
            // The face keeps the default offset of 5 mm.
            Assert.Equal(0.005, mInput.Top.NumberAttributes["HatchOffset"], 9);
        }

        [Fact]
        public void HatchDefinitionDrawsParallelMarkLinesInAClosedOutlineOnly()
        {
            var datum = DatumPlane.Create(mInput.Part, "Sketch", Plane.PlaneXY);
            var corners = new[] { Point.Create(0, 0, 0), Point.Create(0.02, 0, 0), Point.Create(0.02, 0.02, 0), Point.Create(0, 0.02, 0) };
            var outline = corners.Select((p, i) => DesignCurve.Create(datum, CurveSegment.Create(p, corners[(i + 1) % 4]))).ToList();
            // Making the sketch datum active lets the tool work on the outline's curves rather
            // than a face.
            mInput.Window.ActiveContext.ActiveDatum = datum;
            TcAddInFixture.Execute("DefineHatchCommand");
            EnterText("SetHatchingOffsetCmd", "3 mm");
            EnterText("SetHatchingAngleCmd", "0");
            Click(0.01, 0.0, outline[0]);

            var hatches = datum.Curves.Where(c => c.TextAttributes.ContainsKey("TRHatchDefinition")).ToList();
            // With 3 mm spacing through the 20 mm square, the lines sit at y = 0.01 ± k·0.003 for
            // k from 0 to 3. That gives 0.001, 0.004, 0.007, 0.01, 0.013, 0.016 and 0.019, seven
            // lines.
            Assert.Equal(7, hatches.Count);
            Assert.All(hatches, h => Assert.Equal("MARK", h.TextAttributes["CurveProcessingType"]));
            // At angle 0 each line runs horizontally across the full 20 mm width.
            Assert.All(hatches, h => Assert.Equal(0.02, (h.Shape.EndPoint - h.Shape.StartPoint).Magnitude, 9));
            // Each line's distance from the centre y 0.01 must be a whole multiple of 3 mm.
            Assert.All(hatches, h => Assert.Equal(0, Math.Round((h.Shape.StartPoint.Y - 0.01) / 0.003) * 0.003 - (h.Shape.StartPoint.Y - 0.01), 9));

            Click(0.01, 0.0, outline[0]);
            // Hatching the same outline again replaces its lines rather than adding seven more.
            Assert.Equal(7, datum.Curves.Count(c => c.TextAttributes.ContainsKey("TRHatchDefinition")));

            // An open outline is refused: it gets no hatches and leaves those of the closed one.
            var open = new[] { Point.Create(0.03, 0.02, 0), Point.Create(0.03, 0, 0), Point.Create(0.05, 0, 0), Point.Create(0.05, 0.02, 0) };
            var side = DesignCurve.Create(datum, CurveSegment.Create(open[1], open[2]));
            DesignCurve.Create(datum, CurveSegment.Create(open[0], open[1]));
            DesignCurve.Create(datum, CurveSegment.Create(open[2], open[3]));
            Click(0.04, 0.0, side);
            // The existing hatches must survive unchanged and in the same order.
            Assert.Equal(hatches.Select(h => h.Shape.StartPoint), datum.Curves.Where(c => c.TextAttributes.ContainsKey("TRHatchDefinition")).Select(h => h.Shape.StartPoint));

            // Closed, the second outline gets its own hatches and leaves those of the first.
            DesignCurve.Create(datum, CurveSegment.Create(open[3], open[0]));
            Click(0.04, 0.0, side);
            var all = datum.Curves.Where(c => c.TextAttributes.ContainsKey("TRHatchDefinition")).ToList();
            // Seven lines for each of the two 20 mm squares.
            Assert.Equal(14, all.Count);
            // The first square's hatches all lie left of x 0.025 and keep their start points.
            Assert.Equal(hatches.Select(h => h.Shape.StartPoint), all.Where(h => h.Shape.StartPoint.X < 0.025).Select(h => h.Shape.StartPoint));
        }

        [Fact]
        public void BaselineFaceMarksThePickedSheetFaceAndRefusesASideFace()
        {
            TcAddInFixture.Execute("DefineBaseLineFaceCommand");
            // A side face has no opposite face across the sheet thickness.
            var side = mInput.DesignBody.Faces.First(f => mInput.Part.SheetMetal.GetOppositeFace(f) == null);
            Click(0.05, 0.0, side);
            Assert.DoesNotContain(mInput.DesignBody.Faces, f => f.TextAttributes.ContainsKey("AnchorFace"));

            // A refused pick leaves the tool active; a valid one ends it.
            Assert.IsType<TcBaselineFaceDefinitionTool>(Tool);
            Click(0.01, 0.01, mInput.Top);
            Assert.Equal("True", mInput.Top.TextAttributes["AnchorFace"]);
            Assert.IsNotType<TcBaselineFaceDefinitionTool>(Tool);

            TcAddInFixture.Execute("DefineBaseLineFaceCommand");
            var bottom = mInput.Part.SheetMetal.GetOppositeFace(mInput.Top);
            Click(0.01, 0.01, bottom);
            // Only the bottom is marked now: picking a new baseline face removes the mark from the
            // top.
            Assert.Equal(new[] { bottom }, mInput.DesignBody.Faces.Where(f => f.TextAttributes.ContainsKey("AnchorFace")));
        }

        [Theory]
        [InlineData("MarkGeometryCommand", "MARK")]
        [InlineData("CutProcessingTypeCommand", "CUT")]
        [InlineData("NoProcessingTypeCommand", "NONE")]
        [InlineData("DefaultProcessingTypeCommand", null)]
        public void ProcessingTypeCommandsWriteTheTypeOntoTheSelectedGeometry(string commandName, string expected)
        {
            var curve = DesignCurve.Create(mInput.Part, CurveSegment.Create(Point.Origin, Point.Create(0.01, 0, 0)));
            var edge = mInput.HoleEdges[0];
            // The curve starts out as CUT, so the default command must remove the type rather than
            // just leave it unset.
            curve.SetTextAttribute("CurveProcessingType", "CUT");
            mInput.Window.ActiveContext.Selection = new List<IDocObject> { curve, edge };
            TcAddInFixture.Execute(commandName);

            // Curves and edges use different attribute names; TryGetTextAttribute leaves null when
            // the attribute is absent, which the default case expects.
            curve.TryGetTextAttribute("CurveProcessingType", out string curveType);
            edge.TryGetTextAttribute("EdgeProcessingType", out string edgeType);
            Assert.Equal(expected, curveType);
            Assert.Equal(expected, edgeType);
        }

        [Fact]
        public void ProcessingTypeCommandIsDisabledAndChangesNothingWithoutGeometrySelected()
        {
            mInput.Window.ActiveContext.Selection = new List<IDocObject> { mInput.Top };
            var command = TcAddInFixture.Execute("CutProcessingTypeCommand");
            // Update recomputes the enabled state from the current selection, a face with no curve
            // or edge.
            command.Update();
            Assert.False(command.IsEnabled);
            // Executing the command anyway writes nothing onto the face.
            Assert.Empty(mInput.Top.TextAttributes);
        }
    }
}
