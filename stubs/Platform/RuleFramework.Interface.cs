// Replacement for the maker's platform (Valdano.DradaRio.RuleFramework.Interface): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.RuleFramework.Interface
{
    // The add-in imports this namespace without calling anything in it; this type keeps the namespace in the stubs assembly.
    internal static class NamespaceAnchor
    {
    }
}
