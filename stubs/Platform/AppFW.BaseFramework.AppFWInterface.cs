// Replacement for the maker's platform (Valdano.DradaRio.AppFW.BaseFramework.AppFWInterface): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.AppFW.BaseFramework.AppFWInterface
{
    public enum TeContextMenuId
    {
        ObjectOrSelection,
        Empty
    }
}
