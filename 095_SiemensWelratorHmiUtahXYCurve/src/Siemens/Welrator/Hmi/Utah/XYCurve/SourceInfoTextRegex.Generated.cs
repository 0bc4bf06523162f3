using System.Reflection;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    /// <summary>
    /// The bodies of the regex makers, in place of the source generator that .NET Framework lacks:
    /// each builds (once) the Regex of the pattern its GeneratedRegex attribute names.
    /// </summary>
    public partial class SourceInfoTextRegex
    {
        private static Regex tagsModeRegex;
        private static Regex archiveModeRegex;

        public static partial Regex TagsModeRegex()
        {
            return tagsModeRegex ?? (tagsModeRegex = FromAttribute(nameof(TagsModeRegex)));
        }

        public static partial Regex ArchiveModeRegex()
        {
            return archiveModeRegex ?? (archiveModeRegex = FromAttribute(nameof(ArchiveModeRegex)));
        }

        private static Regex FromAttribute(string methodName)
        {
            MethodInfo method = typeof(SourceInfoTextRegex).GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
            GeneratedRegexAttribute attribute = (GeneratedRegexAttribute)method.GetCustomAttribute(typeof(GeneratedRegexAttribute), false);
            return new Regex(attribute.Pattern);
        }
    }
}
