// Replacement for the maker's platform (Valdano.DradaRio.AppFW.BaseFramework.UnitConversion.Extensions): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.Units;

namespace Valdano.DradaRio.AppFW.BaseFramework.UnitConversion.Extensions
{
    public static class TcUnitStringExtensions
    {
        // A ';'-separated list of lengths in the user unit (or the unit written after each number); unreadable entries are skipped.
        public static IEnumerable<TcLength> ParseStringToLengths(this string text) =>
            (text ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(part => TcLength.TryParseLength(part, out var length) ? length : null)
                .Where(length => length != null)
                .ToList();
    }
}
