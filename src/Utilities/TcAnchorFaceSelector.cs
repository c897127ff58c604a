using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.BoostDesign.CADValidator;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    /// <summary>
    /// Chooses and marks the anchor face of a sheet metal part (the face an unfold starts from) and
    /// records the roll direction on it.
    /// </summary>
    public static class TcAnchorFaceSelector
    {
        /// <summary>Text attribute that marks the anchor face (as the baseline face tool sets it).</summary>
        public const string AnchorFaceAttribute = "AnchorFace";

        /// <summary>Text attribute on the anchor face holding the roll direction as "x;y;z".</summary>
        public const string RollDirectionAttribute = "RollDirection";

        /// <summary>
        /// Selects the anchor face with the bend ranking of <see cref="TcCADValidator.SelectAnchorFace"/>
        /// and marks it as the only anchor face of the part.
        /// </summary>
        public static DesignFace SelectAnchorFace(Part part)
        {
            if (part == null || part.SheetMetal == null || !part.Bodies.Any())
            {
                return null;
            }

            var face = TcCADValidator.SelectAnchorFace(part);
            MarkAnchorFace(part, face);
            return face;
        }

        /// <summary>
        /// Marks the given face as the anchor face of the part and unmarks every other face.
        /// </summary>
        public static void MarkAnchorFace(Part part, DesignFace anchorFace)
        {
            if (anchorFace == null)
            {
                return;
            }

            foreach (var face in GetFaces(part).Where(f => f != anchorFace))
            {
                face.RemoveTextAttribute(AnchorFaceAttribute);
            }

            anchorFace.SetTextAttribute(AnchorFaceAttribute, true.ToString());
        }

        /// <summary>
        /// The face of the part marked as anchor face, or null.
        /// </summary>
        public static DesignFace GetMarkedAnchorFace(Part part)
        {
            string value;
            return GetFaces(part).FirstOrDefault(f => f.TryGetTextAttribute(AnchorFaceAttribute, out value));
        }

        /// <summary>
        /// Writes the roll direction on the anchor face: the direction of its longest straight
        /// edge, the edge along which the sheet runs off the coil.
        /// </summary>
        public static void SetRoolDirectionAttribute(Part part)
        {
            var anchorFace = GetMarkedAnchorFace(part) ?? SelectAnchorFace(part);
            if (anchorFace == null)
            {
                return;
            }

            var longest = anchorFace.Edges
                .Select(e => e.Shape)
                .Where(e => e.GetGeometry<Line>() != null)
                .OrderByDescending(e => (e.EndPoint - e.StartPoint).Magnitude)
                .FirstOrDefault();
            if (longest == null)
            {
                return;
            }

            var direction = (longest.EndPoint - longest.StartPoint).Direction;
            anchorFace.SetTextAttribute(RollDirectionAttribute,
                string.Join(";", new[] { direction.X, direction.Y, direction.Z }.Select(v => v.ToString(System.Globalization.CultureInfo.InvariantCulture))));
        }

        private static IEnumerable<DesignFace> GetFaces(Part part)
        {
            return part == null ? Enumerable.Empty<DesignFace>() : part.Bodies.SelectMany(b => b.Faces);
        }
    }
}
