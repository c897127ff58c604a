// Replacement for the maker's platform (Valdano.DradaRio.SystemFW.Resources): a small working replacement holding only the members the add-in calls (the add-in imports the namespace and uses none of its members).
namespace Valdano.DradaRio.SystemFW.Resources
{
    // The add-in imports this namespace without calling anything in it; this type keeps the namespace in the stubs assembly.
    internal static class NamespaceAnchor
    {
    }
}
