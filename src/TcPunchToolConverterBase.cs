/*
 * Base class that gives punch tool converters one way to turn a property value into display text.
 */
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;

namespace Valdano.DradaRio.BoostDesign
{
    public abstract class TcPunchToolConverterBase
    {
        /// <summary>
        /// Strings are returned as they are. Boxed TeFormingDirection and TePunch3DFormType values
        /// go through their AsDisplayString extensions, and any other type gives null. A null value
        /// reaches value.GetType() and throws NullReferenceException.
        /// </summary>
        public string GetValueString(object value)
        {
            var stringValue = value as string;
            if (stringValue != null)
            {
                return stringValue;
            }

            if (value.GetType() == typeof(TeFormingDirection))
            {
                stringValue = ((TeFormingDirection)value).AsDisplayString();
                return stringValue;
            }

            if (value.GetType() == typeof(TePunch3DFormType))
            {
                stringValue = ((TePunch3DFormType)value).AsDisplayString();
                return stringValue;
            }

            // We cannot convert
            return null;
        }
    }
}
