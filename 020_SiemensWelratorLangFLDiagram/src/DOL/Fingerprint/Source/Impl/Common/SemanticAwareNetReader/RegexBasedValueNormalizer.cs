using System;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader
{
    /// <summary>
    /// Normalizes the values the regular expression matches with the given transformation; other
    /// values pass through unchanged.
    /// </summary>
    internal class RegexBasedValueNormalizer
    {
        private readonly Regex m_Regex;
        private readonly Func<string, string> m_Transformation;

        public RegexBasedValueNormalizer(Regex regex, Func<string, string> transformation)
        {
            m_Regex = regex ?? throw new ArgumentNullException(nameof(regex));
            m_Transformation = transformation ?? throw new ArgumentNullException(nameof(transformation));
        }

        public string Normalize(string value)
        {
            return value != null && m_Regex.IsMatch(value) ? m_Transformation(value) : value;
        }
    }
}
