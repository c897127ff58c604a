// Replacement for the maker's platform (Valdano.DradaRio.MoveTools.Scene): a small working replacement holding only the members the add-in calls.
using System;

namespace Valdano.DradaRio.MoveTools.Scene
{
    // Marks members that are used through reflection (MEF) only.
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
