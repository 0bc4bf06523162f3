using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.UserInputHandling
{
    /// <summary>
    /// Names as the user writes them: whether a name stands in double quotes, and the name without them.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>Whether the name stands in double quotes ("name").</summary>
        public static bool IsQuoted(this string value)
        {
            return value.IsDoubleQuoted();
        }

        /// <summary>The name without the double quotes around it; null or blank names as they are.</summary>
        public static string RemoveDoubleQuotes(string value)
        {
            return StringExtensions.RemoveDoubleQuotes(value);
        }
    }
}
