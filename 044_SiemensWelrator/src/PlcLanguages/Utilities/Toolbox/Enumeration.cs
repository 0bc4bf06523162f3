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

        /// <summary>The member of the given name (or number); throws for a text that names none.</summary>
        public static T Parse<T>(string value) where T : struct, Enum
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        /// <summary>Whether the text names a member (or number) of the enumeration; the member is given out.</summary>
        public static bool TryParse<T>(string value, out T result) where T : struct, Enum
        {
            return Enum.TryParse(value, out result);
        }

        /// <summary>As <see cref="TryParse{T}(string, out T)"/>, giving out <paramref name="defaultValue"/> where the text names no member.</summary>
        public static bool TryParse<T>(string value, out T result, T defaultValue) where T : struct, Enum
        {
            if (Enum.TryParse(value, out result))
            {
                return true;
            }
            result = defaultValue;
            return false;
        }

        /// <summary>The members of the enumeration.</summary>
        /// <summary>The value after the given one in the enum's order of values; after the last, the first.</summary>
        public static T GetNextEnumValue<T>(T current) where T : struct, Enum
        {
            var values = (T[])Enum.GetValues(typeof(T));
            return values[(Array.IndexOf(values, current) + 1) % values.Length];
        }

        public static System.Collections.Generic.IEnumerable<T> GetValues<T>() where T : struct, Enum
        {
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                yield return value;
            }
        }

        private static ulong Bits(Enum value)
        {
            return Convert.GetTypeCode(value) == TypeCode.UInt64 ? Convert.ToUInt64(value) : unchecked((ulong)Convert.ToInt64(value));
        }
    }
}
