using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Utility class for the class <see cref="IInitInfo"/>.
    /// </summary>
    public static class InitInfoUtils
    {
        /// <summary>
        /// Indicates whether we read out a value string for the data type of the specified <see cref="IInitInfo"/> or not.
        /// </summary>
        /// <param name="initInfo">The specified <see cref="IInitInfo"/>.</param>
        /// <returns><c>true</c> if we read out a value string for the data type, otherwise <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException">The specified <paramref name="initInfo"/> is <c>null</c>.</exception>
        public static bool UseValueString(this IInitInfo initInfo)
        {
            if (initInfo == null)
            {
                throw new ArgumentNullException(nameof(initInfo));
            }
            // If we have to fallback to the literal for enumerations and structs
            // then this doesn't make sense and we must use the value only.
            if (initInfo.StrEncodingFailed &&
                (initInfo.DataType == TypeClass.en_Enumerator || initInfo.DataType == TypeClass.en_Struct))
            {
                return false;
            }

            // Only character, string, enumeration and struct types are read as value strings. All
            // other types return false.
            switch (initInfo.DataType)
            {
                case TypeClass.en_Enumerator:
                case TypeClass.en_Struct:
                case TypeClass.en_String:
                case TypeClass.en_WString:
                case TypeClass.en_Char:
                case TypeClass.en_WChar:
                    return true;
                default:
                    return false;
            }
        }
    }
}
