// Replacement for the maker's platform (Valdano.DradaRio.BendProcessDataModel): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.BendProcessDataModel
{
    public static class TcBendAPIAdapter
    {
    }
}
