namespace Valdano.DradaRio.BoostDesign.PunchTools
{
  using System;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Threading;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using Valdano.DradaRio.AppFW.LocalizationFramework;
  using Valdano.DradaRio.ImportExport.Api;
  using Valdano.DradaRio.ImportExport.Api.SheetMetal;
  using SpaceClaimGeometry = global::SpaceClaim.Api.V16.Geometry;
  using TcGeometry = Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.TcGeometry;

  public partial class TcPunchPreviewUserControl : UserControl
  {
    public TcPunchPreviewUserControl()
    {
      this.InitializeComponent();
    }

    public Canvas Canvas
    {
      get { return this.mCanvas; }
    }

    private double mDpiFactor;

    internal void InitPreviewControl(TcImportOptions importOptions, TcImportInput importInput)
    {
      // The preview works on a copy, so setting it on tcImport leaves the caller's options
      // unchanged.
      TcImportOptions cloneOptions = importOptions.Clone();
      try
      {
        TcImport tcImport = TcImport.CreateWithoutLoading(importInput);
        tcImport.ImportOptions = cloneOptions;
        DrawPreview(tcImport);
      }
      catch (FileNotFoundException ex)
      {
        DrawText(ex.Message, importInput.FilePath);
      }

      // show preview with size changes (like orientation) from tcImport
      this.mCanvas.UpdateLayout();
    }

    private void DrawText(string exceptionMessage, string importInputFilePath)
    {
      // Text beyond the canvas size is cut off by MaxTextWidth and MaxTextHeight.
      var text = new FormattedText(
        string.Format("{0}: {1}", importInputFilePath, exceptionMessage),
        CultureInfo.CurrentCulture,
        FlowDirection.LeftToRight,
        new Typeface(SystemFonts.MessageFontFamily,
          SystemFonts.MessageFontStyle,
          SystemFonts.MessageFontWeight,
          FontStretches.Condensed), //use an available font with a small size, so the text is breakable
        10,
        Brushes.Black) { MaxTextWidth = this.mCanvas.Width, MaxTextHeight = this.mCanvas.Height };

      // first half of text is black
      // filePath depends on user system so image would be created differently
      text.SetForegroundBrush(new LinearGradientBrush(Colors.Orange, Colors.Black, 0.0),
        importInputFilePath.Length + 1, exceptionMessage.Length);

      var textElement = new TcDrawingVisualElement();
      using (DrawingContext dc = textElement.Visual.RenderOpen())
      {
        dc.DrawText(text, new Point());
        dc.Close();
      }

      this.mCanvas.Children.Add(textElement);
    }

    private void DrawPreview(TcImport import)
    {
      try
      {
        var cancelTokenSource = new CancellationTokenSource();
        CancellationToken cancelToken = cancelTokenSource.Token;
        Ts2DImportPreviewData importPreviewData = import.ReadContourPreview(cancelToken);

        var coloredTrimmedCurves = importPreviewData.TrimmedCurves.ToList();
        var curves = coloredTrimmedCurves.Select(delegate(TsColoredTrimmedCurve coloredCurve)
        {
          return coloredCurve.TrimmedCurve;
        }).ToList();

        SpaceClaimGeometry.Box box = TcGeometry.GetBoundingBox(curves);

        // Box sizes of zero give an infinite factor and Math.Min then takes the other axis; if
        // both are zero the ratio below becomes NaN and the guard skips drawing. For a 200x100
        // canvas and a 40x10 box: hFactor 5, vFactor 10, zoom 5.
        double hFactor = this.mCanvas.Width/box.Size.X;
        double vFactor = this.mCanvas.Height/box.Size.Y;

        // zoomFactor ... scale of picture
        double zoomFactor = Math.Min(hFactor, vFactor);

        // move start point by 5 % from border of control
        double xbase = this.mCanvas.Width*0.05;
        double ybase = this.mCanvas.Height*0.05;

        // check aspect ration of picture and make picture lager by enlarging ylevel or xbase
        if (hFactor < vFactor)
        {
          // Centres the shorter side. In the example above, ybase = 5 + 100*0.9*(1 - 0.5)*0.5 =
          // 27.5.
          ybase += this.mCanvas.Height*0.9*(1 - hFactor/vFactor)*0.5;
        }
        else
        {
          xbase += this.mCanvas.Width*0.9*(1 - vFactor/hFactor)*0.5;
        }

        var visual = new TcDrawingVisualElement();
        // A NaN offset comes from a degenerate box or an unset canvas size. An empty visual is
        // still added below.
        if (!double.IsNaN(xbase) && !double.IsNaN(ybase))
        {
          using (DrawingContext dc = visual.Visual.RenderOpen())
          {
            // move drawing by minCorner
            xbase -= box.MinCorner.X*zoomFactor;
            ybase -= box.MinCorner.Y*zoomFactor;

            // A factor still at 0 falls back to 0.7, giving a pen width of 0.35 before the
            // transforms scale it.
            this.mDpiFactor =Math.Abs(mDpiFactor-0)>0 ? mDpiFactor : 0.7;
            // with this transformation we mirror the drawing because we switch the y axis
            var combinedTransformation = new MatrixTransform(zoomFactor, 0, 0, -zoomFactor, xbase,
              this.mCanvas.Height - ybase);

            // Texts are placed before the mirroring transform is pushed, so only their centre
            // point is mapped; drawing them through the negative y scale would turn them upside
            // down.
            foreach (TcText text in importPreviewData.Texts)
            {
              Point textLocation = combinedTransformation.Transform(text.Center);
              DrawText(text, dc, textLocation, zoomFactor);
            }

            dc.PushTransform(combinedTransformation);

            foreach (TsColoredTrimmedCurve coloredTrimmedCurve in coloredTrimmedCurves)
            {
              var brush = new SolidColorBrush(
                System.Windows.Media.Color.FromArgb(coloredTrimmedCurve.Color.A, coloredTrimmedCurve.Color.R,
                  coloredTrimmedCurve.Color.G, coloredTrimmedCurve.Color.B));
              var pen = new Pen(brush, 0.5*this.mDpiFactor);
              SpaceClaimGeometry.ITrimmedCurve trimmedCurve = coloredTrimmedCurve.TrimmedCurve;
              // Exact type match, so only Line and Circle geometries are drawn; all other curve
              // types are skipped without notice.
              Type geometryType = trimmedCurve.Geometry.GetType();

              if (geometryType == typeof (SpaceClaimGeometry.Line))
              {
                // calculation of start/end point for the curve
                DrawLine(trimmedCurve.StartPoint, trimmedCurve.EndPoint, dc, pen);
              }
              else if (geometryType == typeof (SpaceClaimGeometry.Circle))
              {
                // calculation of start/end point for the curve
                SpaceClaimGeometry.Point center = trimmedCurve.GetGeometry<SpaceClaimGeometry.Circle>().Frame.Origin;
                SpaceClaimGeometry.Point startPoint = trimmedCurve.StartPoint;
                SpaceClaimGeometry.Point endPoint = trimmedCurve.EndPoint;
                // Equal start and end points mean a full circle, drawn from 0 to 360.
                double startAngle = 0;
                double endAngle = 360;
                if (startPoint != endPoint)
                {
                  startAngle = Math.Atan2(startPoint.Y - center.Y, startPoint.X - center.X)*180/Math.PI;
                  endAngle = Math.Atan2(endPoint.Y - center.Y, endPoint.X - center.X)*180/Math.PI;
                  // convert to math. coordinate system to be able to process values in a wpf context correctly
                  if (trimmedCurve.GetGeometry<SpaceClaimGeometry.Circle>().Frame.DirZ.Z < 0)
                  {
                    double switchAngleTemp = startAngle;
                    startAngle = endAngle;
                    endAngle = switchAngleTemp;
                  }

                  // convert to positive values to make the consequent comparison more robust and to have positive sweep angles
                  if (startAngle < 0)
                  {
                    startAngle += 360;
                  }
                  if (endAngle < 0)
                  {
                    endAngle += 360;
                  }
                  // Keeps the sweep between 0 and 360. Start 350 and end 10 become 350 and 370, a
                  // sweep of 20.
                  if (endAngle < startAngle)
                  {
                    endAngle += 360;
                  }
                }
                // The fourth argument is the sweep, although DrawArc names that parameter
                // endAngle.
                DrawArc(center, trimmedCurve.GetGeometry<SpaceClaimGeometry.Circle>().Radius, startAngle, endAngle - startAngle, dc, pen, brush);
              }
            }

            dc.Close();
          }
        }

        this.mCanvas.Children.Add(visual);
      }
        //if the machining of the punch tool is not supported, drawing of preview is aborted
      catch (NotSupportedException)
      {
      }
        //this can happen if the drawing of the preview consumes more time than the import needs
      catch (InvalidOperationException)
      {
      }
      catch (TimeoutException)
      {
      }
    }

    /// <summary>
    /// Text is always black. The font size follows the zoom, and the flow direction follows the
    /// localisation culture. The location is used as the text's top-left corner.
    /// </summary>
    private void DrawText(TcText text, DrawingContext dc, Point location, double scale)
    {
      System.Drawing.Color color = System.Drawing.Color.Black;
      var brush = new SolidColorBrush(
        System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
      CultureInfo cultureInfo = TcLocalizationSettings.Current.CurrentCulture;
      Typeface font = new FontFamily(System.Drawing.SystemFonts.DefaultFont.FontFamily.Name).GetTypefaces().First();
      var flow = cultureInfo.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
      var formattedText = new FormattedText(text.Text, cultureInfo, flow, font,
        scale*text.Height, brush);

      dc.DrawText(formattedText, location);
    }

    private static void DrawLine(SpaceClaimGeometry.Point startPoint, SpaceClaimGeometry.Point endPoint,
      DrawingContext dc, Pen pen)
    {
      // Only X and Y are used; Z is dropped.
      dc.DrawLine(pen, new Point(startPoint.X, startPoint.Y), new Point(endPoint.X, endPoint.Y));
    }

    /// <summary>
    /// Draw arc with wpf pen.
    /// </summary>
    /// <param name="centerPoint">The ArcCenter.</param>
    /// <param name="radius">The radius</param>
    /// <param name="startAngle">The start angle - Attention! Angle is clockwise positive like in WPF and not counter clockwise like in math!</param>
    /// <param name="endAngle">The end angle - Attention! Angle is clockwise positive like in WPF and not counter clockwise like in math!</param>
    /// <param name="dc">The DrawingContext we draw into.</param>
    /// <param name="pen">The pen we use.</param>
    private static void DrawArc(SpaceClaimGeometry.Point centerPoint, double radius, double startAngle, double endAngle,
      DrawingContext dc, Pen pen, SolidColorBrush c)
    {
      // The square that bounds the full circle.
      dc.DrawArc(pen, c, new Rect { Height = 2 * radius, Y = centerPoint.Y - radius, X = centerPoint.X - radius, Width = 2 * radius },
        startAngle, endAngle, radius);
    }
  }
}
