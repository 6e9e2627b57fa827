/*
 * Converts a string to a value of the enum type T, falling back to a supplied default.
 */
namespace Valrozo.CYREZA.Utils
{
    using System;

    public class CXStringUtil
    {
        private CXStringUtil()  // no instances
        {
        }
        #region static methods
        public static T StringToEnum<T>(string aValue, T defaultValue)
        {
            T enumVal = defaultValue;
            // Null or empty input skips parsing and returns defaultValue unchanged.
            if (!String.IsNullOrEmpty(aValue))
            {
                try
                {
                    // Enum.Parse matches names case-sensitively; any failure, including a T that
                    // is not an enum, keeps the default.
                    enumVal = (T)Enum.Parse(typeof(T), aValue);
                }
                catch
                {
                    // just use default
                }
            }
            return enumVal;
        }
        #endregion
    }
}
