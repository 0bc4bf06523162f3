using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Flag tests on the values of any flags enumeration.
    /// </summary>
    public static class EnumFlagsExtensions
    {
        /// <summary>
        /// Whether the value has at least one of the given flags set (false for no flags).
        /// </summary>
        public static bool HasAnyFlag<T>(this T value, T flags) where T : struct, Enum
        {
            return (Bits(value) & Bits(flags)) != 0;
        }

        private static ulong Bits<T>(T value) where T : struct, Enum
        {
            return value.GetTypeCode() == TypeCode.UInt64 ? Convert.ToUInt64(value) : unchecked((ulong)Convert.ToInt64(value));
        }
    }
}
