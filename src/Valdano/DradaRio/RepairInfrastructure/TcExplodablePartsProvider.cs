using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.RepairInfrastructure
{
    /// <summary>
    /// Finds what an explode can split into parts of their own: parts holding more than one body,
    /// and the parts of components that hold bodies.
    /// </summary>
    public static class TcExplodablePartsProvider
    {
        /// <summary>
        /// Parts of the structure below (and including) the given part that hold more than one body.
        /// </summary>
        public static IEnumerable<Part> GetAllExplodableParts(Part mainPart)
        {
            return new TcExplodableAllObjProvider().GetParts(mainPart).Where(p => p.Bodies.Count > 1);
        }

        /// <summary>
        /// Parts that an explode of the given part would make parts of their own: the parts of its
        /// components that hold bodies (through the whole structure when <paramref name="recursive"/>
        /// is set), and the part itself when it holds more than one body.
        /// </summary>
        public static IEnumerable<Part> GetAllExplodableComponents(Part part, bool recursive)
        {
            var result = new List<Part>();
            if (part == null)
            {
                return result;
            }

            if (part.Bodies.Count > 1)
            {
                result.Add(part);
            }

            var owners = recursive ? new TcExplodableAllObjProvider().GetParts(part) : new List<Part> { part };
            foreach (var owner in owners)
            {
                result.AddRange(owner.Components.Where(c => c?.Template != null && c.Template.Bodies.Count > 0).Select(c => c.Template));
            }

            return result.Distinct();
        }
    }
}
