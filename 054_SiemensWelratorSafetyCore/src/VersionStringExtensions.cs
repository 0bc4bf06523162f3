namespace Siemens.Welrator.Safety.Core
{
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Reads a version out of a version text such as a controller's firmware version attribute ("V2.0", "2.1.3"), as the
    /// runtime group logic compares it with a <see cref="Version"/>.
    /// </summary>
    internal static class VersionStringExtensions
    {
        private static readonly Regex s_VersionPattern = new Regex(@"(\d+(?:\.\d+){0,3})", RegexOptions.CultureInvariant);

        /// <summary>
        /// The first number group of the text ("V2.0" gives 2.0, a single number n gives n.0); 0.0 for a text without one.
        /// </summary>
        public static Version ToVersion(this string versionText)
        {
            Match match = s_VersionPattern.Match(versionText ?? string.Empty);
            if (!match.Success)
            {
                return new Version(0, 0);
            }

            string digits = match.Groups[1].Value;
            return Version.Parse(digits.Contains(".") ? digits : digits + ".0");
        }
    }
}
