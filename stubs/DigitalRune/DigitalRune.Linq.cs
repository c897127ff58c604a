// Replacement for a third-party mesh library (DigitalRune.Linq) that NuGet does not serve; it holds only the members the add-in calls.
using System;
using System.Collections.Generic;

namespace DigitalRune.Linq
{
    public static class LinqHelper
    {
        // The position of the first element the predicate accepts; -1 when none does.
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                    return index;
                index++;
            }

            return -1;
        }
    }
}
