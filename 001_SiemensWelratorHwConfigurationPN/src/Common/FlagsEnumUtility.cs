using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Tests of the bits of a flags enum value.</summary>
    internal static class FlagsEnumUtility
    {
        /// <summary>Whether the value holds all bits of the flag; for a flag without bits, whether the value has none either.</summary>
        public static bool Is<T>(this T value, T flag) where T : struct
        {
            long bits = Convert.ToInt64(value);
            long flagBits = Convert.ToInt64(flag);
            return flagBits == 0 ? bits == 0 : (bits & flagBits) == flagBits;
        }

        public static bool IsNot<T>(T value, T flag) where T : struct
        {
            return !Is(value, flag);
        }

        /// <summary>Whether the value holds any bit of the mask.</summary>
        public static bool IsAny<T>(T value, T mask) where T : struct
        {
            return (Convert.ToInt64(value) & Convert.ToInt64(mask)) != 0;
        }
    }
}
