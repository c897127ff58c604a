// Replacement for the maker's platform (Valdano.Unfold): a small working replacement holding only the members the add-in calls.
// The unfolding kernel is not here: the flat pattern is the folded part's body laid into the XY plane about a planar face.
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;

namespace Valdano.Unfold
{
    public enum UNFOLD_OPTION { ACTUAL, BendLine }

    public class TcFlatPattern
    {
        public TcFlatPattern(IDictionary<Face, Face> faceMap) { FaceMap = faceMap; }
        public IDictionary<Face, Face> FaceMap { get; }
    }

    public class TcUnfoldBuilder
    {
        private readonly Part mPart;

        public TcUnfoldBuilder(Part foldedPart, UNFOLD_OPTION option, object settings = null)
        {
            mPart = foldedPart;
            Option = option;
            var body = foldedPart?.Bodies.FirstOrDefault();
            if (body != null)
            {
                var anchor = GetSkinFaces().FirstOrDefault(f => f.Shape.GetGeometry<Plane>() != null);
                var mapping = anchor == null ? Matrix.Identity : GetUnfoldMapping(anchor);
                UnfoldedBody = body.Shape.CreateTransformedCopy(mapping);
                FlatPattern = new TcFlatPattern(body.Shape.Faces.Zip(UnfoldedBody.Faces, (a, b) => new { a, b }).ToDictionary(p => p.a, p => p.b));
            }
        }

        public UNFOLD_OPTION Option { get; }
        public Body UnfoldedBody { get; }
        public TcFlatPattern FlatPattern { get; }

        public IEnumerable<DesignFace> GetSkinFaces() => mPart?.Bodies.SelectMany(b => b.Faces) ?? Enumerable.Empty<DesignFace>();

        // Maps the face's plane onto the world XY plane.
        public Matrix GetUnfoldMapping(DesignFace face)
        {
            var plane = face?.Shape.GetGeometry<Plane>();
            return plane == null ? Matrix.Identity : Matrix.CreateMapping(plane.Frame, Frame.World);
        }
    }
}
