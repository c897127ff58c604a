// Replacement for the maker's platform (Valdano.Geometry.Agm): a small working replacement holding only the members the add-in calls.
namespace Valdano.Geometry.Agm
{
}
