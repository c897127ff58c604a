// Stand-in for the CAD host's API (SpaceClaim.Collections): a plain stand-in, not a modeler; it holds only the members the add-in calls.
using System.Collections.Generic;

namespace SpaceClaim.Collections
{
    // A list the host indexes for quick look-ups; the stand-in is a plain list.
    public class FastIndexList<T> : List<T>
    {
    }

    public static class ListHelper
    {
        public static List<T> Copy<T>(IEnumerable<T> items) => new List<T>(items);
    }
}
