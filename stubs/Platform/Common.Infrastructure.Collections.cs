// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure.Collections): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;

namespace Valdano.DradaRio.Common.Infrastructure.Collections
{
    public static class TcEnumerableExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
