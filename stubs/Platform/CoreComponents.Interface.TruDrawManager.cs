// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface.TruDrawManager): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.CoreComponents.Interface.TruDrawManager
{
    // The add-in imports this namespace without calling anything in it; this type keeps the namespace in the stubs assembly.
    internal static class NamespaceAnchor
    {
    }
}
