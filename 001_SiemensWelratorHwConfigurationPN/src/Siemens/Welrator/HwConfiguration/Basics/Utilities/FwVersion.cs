using System;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// A firmware version such as "V2.1" or "2.1.3", compared part by part as numbers (a missing or
    /// non-numeric part counts as 0).
    /// </summary>
    public class FwVersion
    {
        /// <summary>How a version compares with another.</summary>
        public enum CompareResults
        {
            Lesser,
            Less = Lesser,
            Equal,
            Greater,
            // As the S7-1500 trace (076) names them (aliases, or values after the highest).
            GreaterThan = Greater,
            EqualTo = Equal,
        }

        private readonly int[] m_Parts;

        public FwVersion(string version)
        {
            string[] parts = (version ?? string.Empty).Trim().TrimStart('V', 'v').Split('.');
            m_Parts = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out m_Parts[i]);
            }
        }

        public CompareResults CompareTo(string version)
        {
            return CompareTo(new FwVersion(version));
        }

        public CompareResults CompareTo(FwVersion other)
        {
            int length = Math.Max(m_Parts.Length, other.m_Parts.Length);
            for (int i = 0; i < length; i++)
            {
                int mine = i < m_Parts.Length ? m_Parts[i] : 0;
                int theirs = i < other.m_Parts.Length ? other.m_Parts[i] : 0;
                if (mine != theirs)
                {
                    return mine < theirs ? CompareResults.Lesser : CompareResults.Greater;
                }
            }
            return CompareResults.Equal;
        }
    }
}
