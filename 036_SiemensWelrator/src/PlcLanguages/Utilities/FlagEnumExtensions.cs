using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Tests on the bits of flag enumerations.
    /// </summary>
    public static class FlagEnumExtensions
    {
        /// <summary>
        /// Whether <paramref name="value"/> holds any of the bits of <paramref name="flags"/>; false
        /// for flags without bits (None).
        /// </summary>
        public static bool HasAnyFlag<T>(this T value, T flags) where T : struct, Enum
        {
            return (Bits(value) & Bits(flags)) != 0;
        }

        private static ulong Bits(Enum value)
        {
            return Convert.GetTypeCode(value) == TypeCode.UInt64 ? Convert.ToUInt64(value) : unchecked((ulong)Convert.ToInt64(value));
        }
    }
}
