using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    /// <summary>
    /// The checks IPI type names get: whether a name stands in double quotes, and whether it holds
    /// a character that must be quoted.
    /// </summary>
    internal static class IpiNameExtensions
    {
        public static bool IsQuoted(this string name)
        {
            return name.IsDoubleQuoted();
        }

        public static bool ContainsAny(this string name, char[] characters)
        {
            return name.IndexOfAny(characters) >= 0;
        }
    }
}
