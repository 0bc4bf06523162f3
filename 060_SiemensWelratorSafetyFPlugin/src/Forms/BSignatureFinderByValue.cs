/*
 * Filters B-signature results by comparing an integer taken from each one with a number parsed
 * from the search text. The delegate chooses which integer is compared, and the field label only
 * shapes the display name.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    internal class BSignatureFinderByValue : IBSignatureFinder
    {
        public BSignatureFinderByValue(string field, Func<IBSignatureFinderResult, int> intificator)
        {
            if (intificator == null)
            {
                throw new ArgumentNullException(nameof(intificator));
            }
            m_Field = field;
            m_Intificator = intificator;
        }

        public string DisplayName => $"Find B-Signature by {m_Field} (Value)";

        public IEnumerable<IBSignatureFinderResult> FindeMatches(string pattern, IEnumerable<IBSignatureFinderResult> inputData)
        {
            // Parsing runs at first enumeration because this is an iterator; text such as "12a"
            // throws FormatException there, and a number outside the int range throws
            // OverflowException.
            int value = int.Parse(pattern);
            foreach (IBSignatureFinderResult entry in inputData)
            {
                if (m_Intificator(entry) == value)
                {
                    yield return entry;
                }
            }
        }

        private readonly string m_Field;
        private readonly Func<IBSignatureFinderResult, int> m_Intificator;
    }
}
