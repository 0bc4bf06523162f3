using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Bit tests on flag enums, in the extension form the PLC-languages parts call them.
    /// </summary>
    public static class EnumFlagExtensions
    {
        /// <summary>Whether any bit of <paramref name="value"/> is set.</summary>
        public static bool HasAnyFlag<T>(this T value) where T : struct, Enum
        {
            return Bits(value) != 0;
        }

        /// <summary>Whether <paramref name="value"/> holds any of the bits of <paramref name="flags"/>.</summary>
        public static bool HasAnyFlag<T>(this T value, T flags) where T : struct, Enum
        {
            return (Bits(value) & Bits(flags)) != 0;
        }

        /// <summary>Whether <paramref name="value"/> holds any of the bits of any of <paramref name="flags"/>.</summary>
        public static bool HasAnyFlag<T>(this T value, params T[] flags) where T : struct, Enum
        {
            foreach (T flag in flags)
            {
                if (HasAnyFlag(value, flag))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Whether <paramref name="value"/> holds all the bits of <paramref name="flags"/>.</summary>
        public static bool HasFlagFast<T>(this T value, T flags) where T : struct, Enum
        {
            return (Bits(value) & Bits(flags)) == Bits(flags);
        }

        /// <summary>Whether the state <paramref name="flags"/> is on in <paramref name="value"/>.</summary>
        public static bool IsOn<T>(this T value, T flags) where T : struct, Enum
        {
            return HasFlagFast(value, flags);
        }

        private static ulong Bits(Enum value)
        {
            return Convert.GetTypeCode(value) == TypeCode.UInt64 ? Convert.ToUInt64(value) : unchecked((ulong)Convert.ToInt64(value));
        }
    }
}
