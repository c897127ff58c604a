/*
 * Turns each 2D import error info into up to two TsGeoImportErrorData entries: one built from its
 * contour elements and one from its markers. Both entries carry the info's issue category and
 * issue type. Contour elements are sent to line, circle or arc builders by their exact runtime
 * type. Every builder lifts the 2D coordinates to positions with Z set to 0 and wraps the info's
 * Mapping matrix in a new TcTransform.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Curve = SpaceClaim.Api.V16.Geometry.Curve;
using Matrix = SpaceClaim.Api.V16.Geometry.Matrix;

using System.Collections.Generic;
using System.Linq;

using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.TechnologyUtility;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public static class Tc2DImportErrorElementFactory
    {
        /// <summary>
        /// An info whose contour and marker collections are both null or empty adds nothing. Empty
        /// input therefore yields an empty list.
        /// </summary>
        public static IEnumerable<TsGeoImportErrorData> Create2DImportErrorData(IEnumerable<Ts2DImportErrorInfo> importErrorInfos)
        {
            List<TsGeoImportErrorData> result = new List<TsGeoImportErrorData>();

            foreach (var importErrorInfo in importErrorInfos)
            {
                // Holds the elements of one result entry; contour and marker entries each get their
                // own list.
                List<Ti2DImportErrorElement> errorElements = new List<Ti2DImportErrorElement>();

                // Create all error data for contour information
                if (importErrorInfo.TwoDContourElements != null && importErrorInfo.TwoDContourElements.Any())
                {
                    // Null entries are filtered out here because CreateErrorElement calls GetType
                    // on its argument.
                    foreach (var contourElement in importErrorInfo.TwoDContourElements.Where(c => c != null))
                    {
                        Ti2DImportErrorElement importErrorElement = CreateErrorElement(contourElement, importErrorInfo.Mapping);
                        if (importErrorElement != null)
                        {
                            errorElements.Add(importErrorElement);
                        }
                    }
                    // The entry is added even when every contour was of an unsupported type, so
                    // its element list can be empty. For example, a line plus one unsupported
                    // element gives an entry with one element.
                    result.Add(new TsGeoImportErrorData(importErrorInfo.IssueCategory, importErrorInfo.IssueType, errorElements));
                }

                // Create error data for marker elements
                if (importErrorInfo.MarkerElements != null && importErrorInfo.MarkerElements.Any())
                {
                    // A fresh list is required here. Without it, errorElements would still hold
                    // the contour elements, and the marker entry would contain them too.
                    errorElements = new List<Ti2DImportErrorElement>();
                    foreach (var markerElement in importErrorInfo.MarkerElements.Where(c => c != null))
                    {
                        // CreateMarkerElement as shown never returns null, so the null check below
                        // drops no markers.
                        Ti2DImportErrorElement importErrorElement = CreateMarkerElement(markerElement, importErrorInfo.Mapping);
                        if (importErrorElement != null)
                        {
                            errorElements.Add(importErrorElement);
                        }
                    }
                    result.Add(new TsGeoImportErrorData(importErrorInfo.IssueCategory, importErrorInfo.IssueType, errorElements));
                }
            }

            return result;
        }

        private static Ti2DImportErrorElement CreateErrorElement(TiContourElement contourElement, Matrix mapping)
        {
            // The comparison is on the exact type, so a subclass of any of these three types falls
            // through and returns null. The element is then left out of its entry.
            if (contourElement.GetType() == typeof(TcLineElement))
            {
                return CreateLineElement(contourElement as TcLineElement, mapping);
            }
            if (contourElement.GetType() == typeof(TcCircleElement))
            {
                return CreateCircleElement(contourElement as TcCircleElement, mapping);
            }
            if (contourElement.GetType() == typeof(TcArcElement))
            {
                return CreateArcElement(contourElement as TcArcElement, mapping);
            }
            return null;
        }

        /// <summary>
        /// Only the marker's center is used, placed at Z 0. Unlike the other builders, this one is
        /// public.
        /// </summary>
        public static Ti2DImportErrorElement CreateMarkerElement(TcMarker markerElement, Matrix mapping)
        {
            return new Tc2DImportErrorElementMarker(new TcPosition(markerElement.Center.X, markerElement.Center.Y, 0), new TcTransform(mapping));
        }

        private static Ti2DImportErrorElement CreateLineElement(TcLineElement lineElement, Matrix mapping)
        {
            var start = new TcPosition(lineElement.Start.X, lineElement.Start.Y, 0);
            var end = new TcPosition(lineElement.End.X, lineElement.End.Y, 0);
            return new Tc2DImportErrorElementLine(start, end, new TcTransform(mapping));
        }

        private static Ti2DImportErrorElement CreateCircleElement(TcCircleElement circleElement, Matrix mapping)
        {
            // A circle keeps its center, radius and Clockwise flag.
            return new Tc2DImportErrorElementCircle(new TcPosition(circleElement.Center.X, circleElement.Center.Y, 0), circleElement.Radius, circleElement.Clockwise, new TcTransform(mapping));
        }

        private static Ti2DImportErrorElement CreateArcElement(TcArcElement arcElement, Matrix mapping)
        {
            var start = new TcPosition(arcElement.Start.X, arcElement.Start.Y, 0);
            var end = new TcPosition(arcElement.End.X, arcElement.End.Y, 0);
            var center = new TcPosition(arcElement.Center.X, arcElement.Center.Y, 0);

            // An arc passes start, end, center and radius through unchanged, with no check here
            // that they agree with each other.
            return new Tc2DImportErrorElementArc(start, end, center, arcElement.Radius, arcElement.Clockwise, new TcTransform(mapping));
        }
    }
}
