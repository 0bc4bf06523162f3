using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Flag tests on the values of any flags enumeration.
    /// </summary>
    public static class EnumFlagsExtensions
    {
        /// <summary>
        /// Whether the value has at least one bit of the given flags set; without flags, whether it
        /// has any bit set at all.
        /// </summary>
        public static bool HasAnyFlag<T>(this T value, params T[] flags) where T : struct, Enum
        {
            ulong bits = Bits(value);
            if (flags == null || flags.Length == 0)
            {
                return bits != 0;
            }
            foreach (T flag in flags)
            {
                if ((bits & Bits(flag)) != 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static ulong Bits<T>(T value) where T : struct, Enum
        {
            return value.GetTypeCode() == TypeCode.UInt64 ? Convert.ToUInt64(value) : unchecked((ulong)Convert.ToInt64(value));
        }
    }
}
