// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure.Resources): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.Common.Infrastructure.Resources
{
    // The add-in imports this namespace without calling anything in it; this type keeps the namespace in the stubs assembly.
    internal static class NamespaceAnchor
    {
    }
}

namespace Valdano.DradaRio.Common.Infrastructure.Resources.Images
{
    // The add-in imports this namespace without calling anything in it; this type keeps the namespace in the stubs assembly.
    internal static class NamespaceAnchor
    {
    }
}
