// Replacement for the maker's platform (Valdano.DradaRio.AppFW.StartupComponent.CustomObjects): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.AppFW.StartupComponent.CustomObjects
{
    // The custom object the platform shows for a document relation view; the add-in compares host custom object types with its name.
    public class TcDocRelationViewCustObject
    {
    }
}
