using System;
using System.Text.RegularExpressions;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// The safety version a compile stored in a failsafe version element: the number after the last "V" of its
    /// description (the release management writes the product's display name and version, e.g. "... V15.1"). A
    /// description without one reads as version 0, older than every release.
    /// </summary>
    internal sealed class FailsafeVersion : IComparable<FailsafeVersion>
    {
        public static readonly FailsafeVersion V15 = new FailsafeVersion(new Version(15, 0));

        private static readonly Regex s_VersionPattern = new Regex(@"V(\d+(?:\.\d+){0,3})\b", RegexOptions.RightToLeft);

        private readonly Version m_Version;

        private FailsafeVersion(Version version)
        {
            m_Version = version;
        }

        public FailsafeVersion(FailsafeVersionElement element)
        {
            Match match = s_VersionPattern.Match(element.Description ?? string.Empty);
            m_Version = match.Success ? new Version(match.Groups[1].Value.Contains(".") ? match.Groups[1].Value : match.Groups[1].Value + ".0") : new Version(0, 0);
        }

        public int CompareTo(FailsafeVersion other)
        {
            return other == null ? 1 : m_Version.CompareTo(other.m_Version);
        }

        public static bool operator >=(FailsafeVersion a, FailsafeVersion b) => a.CompareTo(b) >= 0;

        public static bool operator <=(FailsafeVersion a, FailsafeVersion b) => a.CompareTo(b) <= 0;

        public override string ToString() => "V" + m_Version;
    }
}
