// Replacement for the maker's platform (Valdano.DradaRio.AppFW.DocumentManagement.NavigationTree): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.AppFW.DocumentManagement.NavigationTree
{
    /// <summary>A data session that knows the id of its document in the fabrication (FAB) data.</summary>
    public interface TiHasFabInfo
    {
        long DocumentId { get; }
    }
}
