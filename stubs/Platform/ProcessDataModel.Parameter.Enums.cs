// Replacement for the maker's platform (Valdano.DradaRio.ProcessDataModel.Parameter.Enums): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.ProcessDataModel.Parameter.Enums
{
    // The add-in imports this namespace without calling anything in it; this type keeps the namespace in the stubs assembly.
    internal static class NamespaceAnchor
    {
    }
}
