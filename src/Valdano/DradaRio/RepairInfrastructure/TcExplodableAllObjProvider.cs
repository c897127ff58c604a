using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;

namespace Valdano.DradaRio.RepairInfrastructure
{
    /// <summary>
    /// Gives every part of a part structure: the part itself and, depth first, the parts its
    /// components refer to, each once.
    /// </summary>
    public class TcExplodableAllObjProvider
    {
        public IEnumerable<Part> GetParts(Part mainPart)
        {
            var parts = new List<Part>();
            Collect(mainPart, parts);
            return parts;
        }

        private static void Collect(Part part, List<Part> parts)
        {
            if (part == null || parts.Contains(part))
            {
                return;
            }

            parts.Add(part);
            foreach (var component in part.Components.Where(c => c != null))
            {
                Collect(component.Template, parts);
            }
        }
    }
}
