/*
 * Filters B-signature results by testing a text form of each one against a regular expression. The
 * caller supplies a delegate that turns a result into the string to test, and a field label that
 * only shapes the display name. Matching results are yielded lazily in input order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    internal class BSignatureFinderByRegex : IBSignatureFinder
    {
        public BSignatureFinderByRegex(string field, Func<IBSignatureFinderResult, string> stringificator)
        {
            if (stringificator == null)
            {
                throw new ArgumentNullException(nameof(stringificator));
            }

            m_Field = field;
            m_Stringificator = stringificator;
        }


        public string DisplayName => $"Find B-Signature by {m_Field} (Regex)";

        public IEnumerable<IBSignatureFinderResult> FindeMatches(string pattern, IEnumerable<IBSignatureFinderResult> inputData)
        {
            // This is an iterator, so the pattern is compiled only when enumeration starts; an
            // invalid pattern throws ArgumentException at the first MoveNext, not when
            // FindeMatches is called.
            Regex regex = new(pattern);
            foreach (IBSignatureFinderResult entry in inputData)
            {
                if (regex.IsMatch(m_Stringificator(entry)))
                {
                    yield return entry;
                }
            }
        }


        private readonly string m_Field;
        private readonly Func<IBSignatureFinderResult, string> m_Stringificator;
    }
}
