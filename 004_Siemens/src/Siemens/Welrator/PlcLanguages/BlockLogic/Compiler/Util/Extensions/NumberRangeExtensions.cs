using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions
{
    /// <summary>
    /// Whether a constant's value lies in a range, both bounds included, whatever integer type holds it.
    /// </summary>
    internal static class NumberRangeExtensions
    {
        public static bool IsBetween<T>(this T value, long min, long max) where T : struct, IConvertible
        {
            decimal number = value.ToDecimal(null);
            return number >= min && number <= max;
        }

        public static bool IsBetween(this ulong value, ulong min, ulong max)
        {
            return value >= min && value <= max;
        }
    }
}
