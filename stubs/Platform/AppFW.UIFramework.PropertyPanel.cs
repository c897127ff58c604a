// Replacement for the maker's platform (Valdano.DradaRio.AppFW.UIFramework.PropertyPanel): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;
using System.ComponentModel;

namespace Valdano.DradaRio.AppFW.UIFramework.PropertyPanel
{
    /// <summary>Shows a boolean property of the panel as one of two texts: Values[0] for true, Values[1] for false.</summary>
    public class TcBooleanConverter : BooleanConverter
    {
        public static IList<string> Values { get; } = new List<string> { bool.TrueString, bool.FalseString };
    }
}
