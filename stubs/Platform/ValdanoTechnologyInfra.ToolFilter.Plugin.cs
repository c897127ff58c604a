// Replacement for the maker's platform (Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter.Plugin): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.ValdanoTechnologyInfra.ToolFilter.Plugin
{
    // The add-in imports this namespace without calling anything in it; this type keeps the namespace in the stubs assembly.
    internal static class NamespaceAnchor
    {
    }
}
