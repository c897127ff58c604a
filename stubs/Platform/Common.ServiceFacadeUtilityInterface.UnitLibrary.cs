// Replacement for the maker's platform (Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.UnitLibrary): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.UnitLibrary
{
    public interface TiLength
    {
        double ToMeter();
    }
}
