// Stand-in for the CAD host's API (SpaceClaim.Api.V16.Boolean): a plain stand-in, not a modeler; it holds only the members the add-in calls.
namespace SpaceClaim.Api.V16.Boolean
{
    // The add-in imports this namespace without calling anything in it; this type keeps the namespace in the stubs assembly.
    internal static class NamespaceAnchor
    {
    }
}
