using System;
using SpaceClaim.Api.V16.Geometry;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    ///     View model of the 2D template tool.
    /// </summary>
    public class Tc2DTemplateToolViewModel : TcBaseViewModel, TiHasRotationAngle, TiHasNotchCreationOption
    {
        /// <summary>
        ///     Applied angle of rotation for the 2D-Template.
        /// </summary>
        public double RotationAngle { get; set; }

        /// <summary>
        ///     Gets or sets the path of imported 2d template.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        ///     Gets the container for the 2D Template data.
        /// </summary>
        public Ts2DTemplateData TwoDTemplateData { get; private set; }

        /// <summary>
        ///     If true, then update operation will be executed by union.
        /// </summary>
        public bool EnableUnionOperationOption { get; set; } = false;

        /// <summary>
        ///     If true, then update operation will be executed by intersection.
        /// </summary>
        public bool EnableIntersectionOperationOption { get; set; } = false;

        /// <summary>
        ///     If true, then update operation will be executed by removing the contour.
        /// </summary>
        public bool EnableComplementOperationOption { get; set; } = false;

        /// <inheritDoc />
        public Te2DTemplateCreationOption GetTemplateCreationOption()
        {
            // Union is not tested separately: with neither complement nor intersection enabled the
            // option stays Dies, so the union flag has no effect here.
            var updateOption = Te2DTemplateCreationOption.Dies;
            // Complement takes precedence over intersection when both flags are set.
            if (EnableComplementOperationOption)
            {
                updateOption = Te2DTemplateCreationOption.Stamp;
            }
            else if (EnableIntersectionOperationOption)
            {
                updateOption = Te2DTemplateCreationOption.HoleContour;
            }

            // More than one contour always falls back to Dies, overriding any chosen option; this
            // throws if Read2DTemplateData has not run, because TwoDTemplateData is still null.
            if (TwoDTemplateData.Contours.Count() > 1)
            {
                updateOption = Te2DTemplateCreationOption.Dies;
            }

            return updateOption;
        }

        /// <summary>
        ///     Reads the 2DTemplate data from the imported file
        /// </summary>
        public void Read2DTemplateData()
        {
            var templateElements = TcSpaceClaim2DFormatConverter.Read2DFormProfileTemplate(FilePath);
            var contours = new List<TsProfileContour>();

            // The template is always anchored at the origin; placement is applied later through
            // the mapping matrix.
            var templateLocationPoint = Point.Create(0, 0, 0);

            // outer
            contours.AddRange(templateElements.Contours.Select(tcContour => new
            {
                tcContour,
                contourInfo = GetContourInfo(tcContour),
            }).Select(a => new TsProfileContour(a.contourInfo.Item1, a.contourInfo.Item2, false)));

            // inner open contours
            if (templateElements.OpenContours.Any())
            {
                // Open contours are flagged open with their own outer flag, while closed contours
                // above are always stored as not open, using the outer flag from GetContourInfo.
                contours.AddRange(templateElements.OpenContours.Select(tcContour => new
                {
                    tcContour,
                    contourInfo = GetContourInfo(tcContour),
                }).Select(a => new TsProfileContour(a.contourInfo.Item1, a.tcContour.IsOuter, true)));
            }

            // markings
            if (templateElements.MarkContours.Any())
            {
                // Markings keep both the outer and the open flag from the source contour, since
                // they can be either.
                contours.AddRange(templateElements.MarkContours.Select(tcContour => new
                {
                    tcContour,
                    contourInfo = GetContourInfo(tcContour),
                }).Select(a => new TsProfileContour(a.contourInfo.Item1, a.tcContour.IsOuter, a.tcContour.IsOpen)));
            }

            // Replaces any previously read data; texts are passed through unchanged.
            this.TwoDTemplateData = new Ts2DTemplateData(templateElements.Texts, contours, templateLocationPoint);
        }

        /// <summary>
        ///     Transforms the contourelements to the CurveSegment elements.
        /// </summary>
        /// <param name="mapping">The curve matrix.</param>
        /// <returns>List of transformed elements.</returns>
        public IEnumerable<ITrimmedCurve> GetTransformedContourElemnts(Matrix mapping)
        {
            var curveList = new List<ITrimmedCurve>();
            // Returns an empty list rather than null when there are no contours.
            if (this.TwoDTemplateData.Contours != null)
            {
                if (this.TwoDTemplateData.Contours.Any())
                {
                    var allContours = this.TwoDTemplateData.Contours.SelectMany(c => c.ContourCurves);
                    // Each curve is copied with the mapping applied, so the stored template curves
                    // stay in template coordinates.
                    curveList.AddRange(allContours.Select(cc => (ITrimmedCurve)cc.Curve.CreateTransformedCopy(mapping)));
                }
            }

            return curveList;
        }

        /// <summary>
        /// Gets the contour informations.
        /// </summary>
        /// <param name="tcContour">The contour.</param>
        /// <returns>Contour information <see cref="Tuple"/>.</returns>
        private static Tuple<List<TcCurveElement>, bool> GetContourInfo(TcContour tcContour)
        {
            var contourCurves = new List<TcCurveElement>();
            foreach (var element in tcContour.Elements)
            {
                // Every element of a contour inherits the contour's outer flag; the trimmed curve
                // is cast to CurveSegment, so the modeler must return that type.
                var contourCurve = new TcCurveElement
                {
                    Curve = (CurveSegment)TcModeler.CreateTrimmedCurve(element, 0),
                    IsOuter = tcContour.IsOuter,
                    CurveColor = TsElementStyle.ConvertColor(element.Style.Color),
                };
                
                // Text and number attributes are copied so that element metadata survives on the
                // curve.
                contourCurve.AddTextAttributes(element.GetTextAttributes());
                contourCurve.AddNumberAttributes(element.GetNumberAttributes());

                contourCurves.Add(contourCurve);
            }

            return new Tuple<List<TcCurveElement>, bool>(contourCurves, tcContour.IsOuter);
        }
    }
}
