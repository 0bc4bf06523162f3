using System;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>
    /// The enumeration of the PLC languages (named by IecplObjectBase).
    /// </summary>
    public class Enumeration
    {
        /// <summary>Whether <paramref name="value"/> holds any of the bits of <paramref name="flags"/>.</summary>
        public static bool HasAnyFlag<T>(T value, T flags) where T : struct, Enum
        {
            return (Bits(value) & Bits(flags)) != 0;
        }

        /// <summary>Sets the bits of <paramref name="flag"/> in <paramref name="value"/> when <paramref name="set"/>, clears them otherwise.</summary>
        public static void UpdateFlag<T>(ref T value, T flag, bool set) where T : struct, Enum
        {
            ulong bits = set ? Bits(value) | Bits(flag) : Bits(value) & ~Bits(flag);
            value = (T)Enum.ToObject(typeof(T), bits);
        }

        private static ulong Bits(Enum value)
        {
            return Convert.GetTypeCode(value) == TypeCode.UInt64 ? Convert.ToUInt64(value) : unchecked((ulong)Convert.ToInt64(value));
        }
    }
}
