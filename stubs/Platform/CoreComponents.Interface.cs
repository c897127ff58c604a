// Replacement for the maker's platform (Valdano.DradaRio.CoreComponents.Interface): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.CoreComponents.Interface
{
}
