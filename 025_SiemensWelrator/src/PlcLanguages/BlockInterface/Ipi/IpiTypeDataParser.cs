/*
 * Splits the array prefix off a PLC type string and turns its bounds into ArrayDimension objects.
 * ParseArray matches the string against ArrayRegEx and replaces the input with the element
 * subtype. It then rebuilds the prefix in a normalized form through NormalizeRegEx and reads the
 * first bound pair plus any further pairs from the regex captures. ArrayDimension keeps bounds as
 * text and converts them to integers on each access.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    public sealed class ArrayDimension
    {
        public ArrayDimension(string lowerBound, string upperBound)
        {
            // Empty bounds are rejected with ArgumentNullException, just like null ones.
            if (string.IsNullOrEmpty(lowerBound))
            {
                throw new ArgumentNullException("lowerBound");
            }

            if (string.IsNullOrEmpty(upperBound))
            {
                throw new ArgumentNullException("upperBound");
            }

            LowerBoundValue = lowerBound;
            UpperBoundValue = upperBound;
        }

        public string LowerBoundValue { get; private set; }
        public string UpperBoundValue { get; private set; }

        public int LowerBound
        {
            get
            {
                return Convert.ToInt32(LowerBoundValue);
            }
        }

        public int UpperBound
        {
            get
            {
                return Convert.ToInt32(UpperBoundValue);
            }
        }

        /// <summary>
        /// Inclusive range, e.g. -2..2 gives 2 - (-2) + 1 = 5.
        /// </summary>
        public int ElementCount
        {
            get
            {
                return UpperBound - LowerBound + 1;
            }
        }

        public override string ToString()
        {
            // Prints the converted integers, so a bound written "+3" appears as "3".
            return LowerBound + ".." + UpperBound;
        }
    }

    public static class TypeParser
    {
        /// <summary>
        /// Groups 1 and 2 hold the first bounds, and groups 3 and 4 capture each further pair, at
        /// most five, so six dimensions in all. Bounds may carry a sign and have up to ten digits.
        /// The named subtype group takes everything after "of".
        /// </summary>
        public static readonly Regex ArrayRegEx = new Regex(@"^array
                    \s*
                    \[
                            \s*
                            ([+-]?\d{1,10})
                            \s*
                            \.\.
                            \s*
                            ([+-]?\d{1,10})
                            \s*
                            (?:
                                ,
                                \s*
                                ([+-]?\d{1,10})
                                \s*
                                \.\.
                                \s*
                                ([+-]?\d{1,10})
                                \s*
                            ){0,5}
                    \]
                    \s*
                    of
                    \s*
                    (?<subtype> .*)
                    $", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        public static readonly Regex NormalizeRegEx = new Regex(@"
                    ^
                    (?<array>Array)
                    (?<dimensions>\s*\[.*\])
                    (?<w2>\s*)
                    of
                    (?<w3>\s*)
                    $", (RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace));


        /// <summary>
        /// Returns null and an empty arrayPart for a non-array, leaving input untouched. On a
        /// match, input becomes the subtype: "array[1..2, 0..3] of Int" sets input to "Int" and
        /// arrayPart to "Array[1..2, 0..3] of ", and returns two dimensions. With
        /// parseOnlyElementName it returns null after setting input and the raw prefix.
        /// </summary>
        public static ArrayDimension[] ParseArray(ref string input, out string arrayPart, bool parseOnlyElementName = false)
        {
            Match match = ArrayRegEx.Match(input);

            if (!match.Success)
            {
                arrayPart = string.Empty;
                return null;
            }

            string _input = input;

            // In .NET, named groups are numbered after unnamed ones, so the last group is subtype.
            input = match.Groups[match.Groups.Count - 1].Value;
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // The prefix length is the original length minus the subtype length.
            int userSpecifiedArrayLength = _input.Length - input.Length;
            arrayPart = userSpecifiedArrayLength <= 0 ? string.Empty : _input.Substring(0, userSpecifiedArrayLength);

            if (parseOnlyElementName)
            {
                return null;
            }

            // multidim version of array is matched from the following simplification: 'array[r1, r2, ..., rn] of t' is matched as 'array[...] of t'
            // since the regex pattern matches any array[x..y, rs..rf,...] of t

            Match normalizeArrayPartRanges = NormalizeRegEx.Match(arrayPart);
            if (!normalizeArrayPartRanges.Success)
            {
                throw new TypeParsingException(input, "Regular expression for normalizing arrays must be wrong!");
            }

            // Rewrites the keyword as "Array" and keeps the bracketed part as written; any
            // whitespace around "of" becomes one space on each side.
            arrayPart = "Array" + normalizeArrayPartRanges.Groups["dimensions"].Value + " of ";

            // the parsed capture are captured from left to right
            Group otherLowerBound = match.Groups[3];
            Group otherUpperBound = match.Groups[4];

            // One slot for the first pair plus one for each extra capture in group 3.
            var arrayDimensions = new ArrayDimension[1 + otherLowerBound.Captures.Count];
            int dim = 0;

            Group firstLowerBound = match.Groups[1];
            Group firstUpperBound = match.Groups[2];

            if (1 != firstLowerBound.Captures.Count || 1 != firstUpperBound.Captures.Count)
            {
                throw new TypeParsingException(input, "did not expect to find more than one capture in first group");
            }

            if (firstLowerBound.Success && firstUpperBound.Success)
            {
                arrayDimensions[dim++] = new ArrayDimension(firstLowerBound.Value, firstUpperBound.Value);
            }
            else if (firstLowerBound.Success != firstUpperBound.Success)
            {
                throw new TypeParsingException(input, "did not expect to find inconsistent lower/upper Success values");
            }

            if (otherLowerBound.Success != otherUpperBound.Success)
            {
                throw new TypeParsingException(input, "did not expect to find inconsistent lower/upper Success values");
            }

            // Captures are stored left to right and groups 3 and 4 capture together, so index i
            // pairs the bounds of dimension i + 2.
            for (int i = 0; i < otherLowerBound.Captures.Count; i++)
            {
                Capture otherLower = otherLowerBound.Captures[i];
                Capture otherUpper = otherUpperBound.Captures[i];

                arrayDimensions[dim++] = new ArrayDimension(otherLower.Value, otherUpper.Value);
            }

            return arrayDimensions;
        }
    }
}
