using System;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;
using Valdano.DradaRio.BoostDesign.Resources;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Extensions methods for <see cref="TeFormingDirection"/>.
    /// </summary>
    public static class TcFormDirectionEnumExtensions
    {
        /// <summary>
        /// Returns a user readable localized string for the used forming direction.
        /// </summary>
        /// <param name="formingDirection">
        /// The <see cref="TeFormingDirection"/> parameter to convert to localized string.
        /// </param>
        /// <returns>
        /// Localized string for <see cref="TeFormingDirection"/>.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// For unsupported enum values.
        /// </exception>
        public static string AsDisplayString(this TeFormingDirection formingDirection)
        {
            // Each supported direction maps to a localized resource string. Adding a new enum
            // member needs a new case here.
            switch (formingDirection)
            {
                case TeFormingDirection.DOWN:
                    return CadViewResources.TeFormingDirection_DOWN;
                case TeFormingDirection.NEUTRAL:
                    return CadViewResources.TeFormingDirection_NEUTRAL;
                case TeFormingDirection.UP:
                    return CadViewResources.TeFormingDirection_UP;
            }

            // Any value not handled above, including an undefined cast integer, throws instead of
            // returning text.
            throw new NotSupportedException("Specified type for TeFormingDirection found!");
        }
    }
}
