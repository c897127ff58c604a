// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure.AppCommon.Windows): a small working replacement holding only the members the add-in calls.
using System.Globalization;
using System.Threading;

namespace Valdano.DradaRio.Common.Infrastructure.AppCommon.Windows
{
    public static class TcWpfLocalization
    {
        /// <summary>Sets the UI culture of the calling thread and the default UI culture of new threads.</summary>
        public static void SetUiCulture(string cultureName)
        {
            var culture = CultureInfo.GetCultureInfo(cultureName);
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
