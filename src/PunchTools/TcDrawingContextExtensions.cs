using System;
using System.Windows;
using System.Windows.Media;

namespace Valdano.DradaRio.BoostDesign.PunchTools
{
	internal static class TcDrawingContextExtensions
	{
		/// <summary>
		/// DrawingContext ext that draws an arc the same way DrawLine (and the others) works.
		/// The method actually creates a GeoemtryDrawing, which knows how to Draw Arcs, and then
		/// calls DrawGeometry.
		/// </summary>
		public static void DrawArc(this DrawingContext dc, Pen pen, Brush brush, Rect rect,
			double startDegrees, double sweepDegrees, double radius)
		{
			// Full circle
			if (Math.Abs(Math.Abs(sweepDegrees - startDegrees) - 360) < 1e-6)
			{
				// The circle is centred on the rect but uses the given radius, not the rect size.
				var center = new Point((rect.TopRight.X + rect.BottomLeft.X) / 2, (rect.TopRight.Y + rect.BottomLeft.Y) / 2);
				dc.DrawEllipse(null, pen, center, radius, radius);
				return;
			}
			var drawing = CreateArcDrawing(rect, startDegrees, sweepDegrees);
			dc.DrawGeometry(brush, pen, drawing.Geometry);
		}

		private static GeometryDrawing CreateArcDrawing(Rect rect, double startDegrees, double sweepDegrees)
		{
			double startRadians = startDegrees * Math.PI / 180.0f;
			double sweepRadians = sweepDegrees * Math.PI / 180.0f;

			var xRadiusLeft = rect.Width / 2.0f;
			var yRadiusTop = rect.Height / 2.0f;
			// Start and end points lie on the ellipse inscribed in rect; e.g. a 0 degree start on
			// a 10 wide rect at x 0 begins at x 10.
			var xPointBegin = rect.X + xRadiusLeft + Math.Cos(startRadians) * xRadiusLeft;
			var yPointBegin = rect.Y + yRadiusTop + Math.Sin(startRadians) * yRadiusTop;

			var xPointEnd = rect.X + xRadiusLeft + Math.Cos(startRadians + sweepRadians) * xRadiusLeft;
			var yPointEnd = rect.Y + yRadiusTop + Math.Sin(startRadians + sweepRadians) * yRadiusTop;

			var geom = new StreamGeometry();
			using (StreamGeometryContext context = geom.Open())
			{
				// ArcTo needs the large-arc flag; above 180 degrees the longer of the two possible
				// arcs is taken.
				bool isLargeArc = Math.Abs(sweepDegrees) > 180.0;
				// Negative sweeps run counterclockwise, positive ones clockwise in screen
				// coordinates with y pointing down.
				SweepDirection dir = (sweepDegrees < 0.0) ? SweepDirection.Counterclockwise : SweepDirection.Clockwise;
				Point pointBegin = new Point(xPointBegin, yPointBegin);
				Point pointEnd = new Point(xPointEnd, yPointEnd);
				context.BeginFigure(pointBegin, isFilled: false, isClosed: false);
				context.ArcTo(point: pointEnd, size: new Size(xRadiusLeft, yRadiusTop), rotationAngle: 0.0,
					isLargeArc: isLargeArc, sweepDirection: dir, isStroked: true, isSmoothJoin: false);
			}
			var drawing = new GeometryDrawing
			{
				Geometry = geom
			};
			return drawing;
		}
	}

	internal class TcDrawingVisualElement : FrameworkElement
	{
		public TcDrawingVisualElement()
		{
			Visual = new DrawingVisual();
		}

		public DrawingVisual Visual { get; }

		//override the VisualChildrenCount and GetVisualChild in order
		//to store the visuals in the visual tree. Usually this would be done in
		//the Children collection of a panel, but in this example the parent is
		//the FrameworkElement class since all we require is layout capabilities
		protected override int VisualChildrenCount
		{
			// The single DrawingVisual is the only visual child, so it is rendered and hit-tested;
			// GetVisualChild ignores the index.
			get { return 1; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return Visual;
		}
	}
}
