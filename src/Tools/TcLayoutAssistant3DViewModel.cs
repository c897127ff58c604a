using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.BoostDesign.Commands.LayoutAssistant;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Layout assistant on faces of open (sheet) bodies; faces are neighbours when they share an
    /// edge, and an expansion with nothing selected starts from the reference face.
    /// </summary>
    public class TcLayoutAssistant3DViewModel : TcLayoutAssistantViewModelBase
    {
        private readonly DesignFace mReferenceFace;

        public TcLayoutAssistant3DViewModel(DesignFace referenceFace)
        {
            mReferenceFace = referenceFace;
        }

        protected override IDocObject StartObject => mReferenceFace;

        protected override bool IsSupported(IDocObject docObject) => docObject?.Master is DesignFace;

        protected override IEnumerable<IDocObject> GetNeighbours(IDocObject docObject)
        {
            return ((DesignFace)docObject.Master).AdjacentFaces;
        }

        /// <summary>Copies the faces, body by body, into bodies of the new part.</summary>
        protected override void CopyInto(Part newPart, string name, IList<IDocObject> objects)
        {
            foreach (var bodyFaces in objects.Select(o => (DesignFace)o.Master).GroupBy(f => f.Parent))
            {
                var copy = bodyFaces.Key.Shape.CopyFaces(bodyFaces.Select(f => f.Shape).ToList());
                DesignBody.Create(newPart, name, copy);
            }
        }

        /// <summary>Deletes the bodies whose faces were all saved.</summary>
        protected override void DeleteSource(IList<IDocObject> objects)
        {
            var faces = objects.Select(o => (DesignFace)o.Master).ToList();
            foreach (var body in faces.Select(f => f.Parent).Distinct().ToList())
            {
                if (body.Faces.All(faces.Contains))
                {
                    body.Delete();
                }
            }
        }
    }
}
