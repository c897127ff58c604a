// Replacement for the maker's platform (Valdano.DradaRio.Common.CommonConstants): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.Common.CommonConstants
{
    public enum TeUnitSystem
    {
        Metric, US, METRIC, IMPERIAL
    }
}
