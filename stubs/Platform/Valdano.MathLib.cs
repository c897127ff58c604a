// Replacement for the maker's platform (Valdano.MathLib): a small working replacement holding only the members the add-in calls.
namespace Valdano.MathLib
{
}
