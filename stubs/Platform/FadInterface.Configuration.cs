// Replacement for the maker's platform (Valdano.DradaRio.FadInterface.Configuration): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.FadInterface.Configuration
{
    // The add-in imports this namespace without calling anything in it; this type keeps the namespace in the stubs assembly.
    internal static class NamespaceAnchor
    {
    }
}
