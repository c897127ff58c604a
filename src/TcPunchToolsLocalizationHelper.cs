using System;
using System.Linq;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Turns the invariant names of punch form types into the texts the user sees and back, through
    /// the "TePunch3DFormType_&lt;name&gt;" texts of <see cref="CadViewResources"/>; other strings pass
    /// unchanged.
    /// </summary>
    public static class TcPunchToolsLocalizationHelper
    {
        private const string ResourcePrefix = "TePunch3DFormType_";

        public static string ConvertToLocalizedString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return CadViewResources.ResourceManager.GetString(ResourcePrefix + value, CadViewResources.Culture) ?? value;
        }

        public static string ConvertFromLocalizedString(string localizedValue)
        {
            if (string.IsNullOrEmpty(localizedValue))
            {
                return localizedValue;
            }

            var name = Enum.GetNames(typeof(TePunch3DFormType)).FirstOrDefault(n => ConvertToLocalizedString(n) == localizedValue);
            return name ?? localizedValue;
        }
    }
}
