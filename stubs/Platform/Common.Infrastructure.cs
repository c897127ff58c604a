// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure): a small working replacement holding only the members the add-in calls.
using System;

namespace Valdano.DradaRio.Common.Infrastructure
{
    /// <summary>Marks a symbol as used although nothing in code refers to it.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }

    /// <summary>Marks an attribute whose targets count as used.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
    }

    /// <summary>Marks the method that raises PropertyChanged.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
