// Stand-in for the CAD host's API (SpaceClaim.Collections): a plain stand-in, not a modeler; it holds only the members the add-in calls.
namespace SpaceClaim.Collections
{
    // The add-in imports this namespace without calling anything in it; this type keeps the namespace in the stubs assembly.
    internal static class NamespaceAnchor
    {
    }
}
