/*
 * Validates and cleans user text according to a rule set. For each rule set, the check path builds
 * the same sanitized form that Sanitize returns and normalizes the input while keeping invalid
 * code points. It then reports the first index where the two differ, so -1 means sanitizing would
 * leave the normalized text unchanged. The text rules drop control and surrogate code units unless
 * they are explicitly allowed. The name rule also drops double quotes and trims surrounding
 * whitespace. The literal-constant rule instead rewrites characters as dollar escapes and keeps
 * escapes that are already valid. Normalization uses String.Normalize, with a per-text-element
 * fallback when the input holds invalid code points.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using JetBrains.Annotations;

namespace Siemens.Welrator.Lang.UserInputHandling
{
    /// <summary>
    /// Helper class for validating and sanitizing user input.
    /// </summary>
    public static class StringSanitizer
    {
        #region Character ranges

        /// <summary>
        /// Character constants.
        /// The main distinction is whether an escaped representation is reasonable or it makes more sense to allow them plainly.
        /// </summary>
        const ushort
            // Always escaped characters
            c_Tab = 0x0009,
            c_Lf = 0x000A,
            c_Ff = 0x000C,
            c_Cr = 0x000D,
            c_Apo = 0x0027,
            c_End_1St_Control_Chars = 0x001F,
            c_Quote = 0x0022,
            c_Start_2Nd_Control_Chars = 0x007F,
            c_End_2Nd_Control_Chars = 0x009F,
            c_Soft_Hyphen = 0x00AD,
            c_Start_Zwb_Chars = 0x200B,
            c_End_Zwb_Chars = 0x200F,
            c_Start_Sb_Chars = 0x2028,
            c_End_Sb_Chars = 0x202E,
            c_Start_Sas_Chars = 0x2060,
            c_End_Sas_Chars = 0x206F,
            c_Start_Surrogate_Pairs = 0xD800,
            c_End_Surrogate_Pairs = 0xDFFF,
            c_Bom = 0xFEFF,
            c_Start_Ir_Chars = 0xFFF9,
            c_Start_Nc_Chars = 0xFFFE,

            // Normalized white spaces in block interface named values
            c_Space = 0x0020,
            c_Nbsp = 0x00A0,
            c_Osm = 0x1680,
            c_Mvs = 0x180E,
            c_Start_Spaces = 0x2000,
            c_End_Spaces = 0x200A,
            c_Nnbsp = 0x202F,
            c_Mmsp = 0x205F,
            c_Isp = 0x3000;

        /// <summary>
        /// Character for masking out in BRIVOBEX code file generation.
        /// </summary>
        const ushort
            c_Dollar = 0x0024; // $

        #endregion

        #region Public methods

        /// <summary>
        /// Check a string for invalid characters as defined for the respective rule set.
        /// </summary>
        /// <param name="usString">This string.</param>
        /// <param name="ruleSet">The respective rule set.</param>
        /// <param name="allowedChars">
        /// Optional array of characters allowed in addition to the ones allowed per the respective rule set.
        /// </param>
        /// <returns>
        /// Position of the first erroneous character in the string, or -1 if no invalid character has been found.
        /// </returns>
        public static int Check(
            [NotNull] this string usString,
            RuleSet ruleSet,
            [CanBeNull] ushort[] allowedChars = null)
        {
            // allowedChars is used only by SingleLineAllowSpecifiedText; every other rule set
            // ignores it.
            switch (ruleSet)
            {
                case RuleSet.Name:
                    return GetPosOfFirstInvalidCharacterForName(usString);
                case RuleSet.LiteralConstant:
                    return GetPosOfFirstCharacterRequiringEscapingInLiteralConstant(usString);
                case RuleSet.SingleLineText:
                    return GetPosOfFirstInvalidCharacterForText(usString);
                case RuleSet.MultiLineText:
                    // MultiLine allows tab, line feed and carriage return. MultiLineSkipCR allows
                    // only tab and line feed, so a carriage return is reported.
                    return GetPosOfFirstInvalidCharacterForText(usString, s_MultiLine);
                case RuleSet.MultiLineSkipCRText:
                    return GetPosOfFirstInvalidCharacterForText(usString, s_MultiLineSkipCR);
                case RuleSet.SingleLineAllowSpecifiedText:
                    // A null or empty allowedChars makes this behave like SingleLineText.
                    return GetPosOfFirstInvalidCharacterForText(usString, allowedChars);
                default:
                    throw new ArgumentOutOfRangeException("ruleSet", ruleSet, null);
            }
        }

        /// <summary>
        /// Normalize a string specified by the given parameter, but avoid throwing exceptions.
        /// This method normalizes the <paramref name="usString"/> only if it is not string empty nor <c>null</c>.
        /// Normalization removes diacriticals, ligatures, and other combinations of characters.
        /// </summary>
        /// <param name="usString">The string to be normalized.</param>
        /// <returns>Normalized string.</returns>
        public static string NormalizeSafely([NotNull] this string usString)
        {
            // Null and empty strings come back unchanged. Other input is normalized with invalid
            // code points dropped, because the keep flag defaults to false.
            if (!string.IsNullOrEmpty(usString))
            {
                return Normalize(usString);
            }

            return usString;
        }

        /// <summary>
        /// Sanitize a string according to the given rule set.
        /// </summary>
        /// <param name="usString">This string</param>
        /// <param name="ruleSet">The respective rule set</param>
        /// <param name="allowedChars">
        /// Optional array of characters allowed in addition to the ones allowed per the respective rule set.
        /// </param>
        /// <returns>A sanitized version of this string</returns>
        [NotNull]
        public static string Sanitize(
            [CanBeNull] this string usString,
            RuleSet ruleSet,
            [CanBeNull] ushort[] allowedChars = null)
        {
            switch (ruleSet)
            {
                case RuleSet.Name:
                    return SanitizeName(usString);
                case RuleSet.LiteralConstant:
                    return SanitizeLiteralConstant(usString);
                case RuleSet.SingleLineText:
                    return SanitizeText(usString);
                case RuleSet.MultiLineText:
                    return SanitizeText(usString, s_MultiLine);
                case RuleSet.MultiLineSkipCRText:
                    return SanitizeText(usString, s_MultiLineSkipCR);
                case RuleSet.SingleLineAllowSpecifiedText:
                    return SanitizeText(usString, allowedChars);
                default:
                    throw new ArgumentOutOfRangeException("ruleSet", ruleSet, null);
            }
        }
        #endregion

        #region Character range checks

        [NotNull]
        private static int GetPosOfFirstInvalidCharacterForName([NotNull] this string usString)
        {
            // Nothing to flag in an empty string.
            if (string.IsNullOrEmpty(usString))
            {
                return -1;
            }

            var sanitized = SanitizeName(usString);
            // Invalid code points are kept here but dropped by the sanitizer, so they surface as a
            // difference at their own position. Positions therefore index the normalized text,
            // which can differ from the raw input.
            usString = Normalize(usString, keepInvalidCodePoints: true);

            // A non-empty input that sanitizes to nothing is flagged at 0, e.g. a name made only
            // of spaces, which trimming empties.
            if (string.IsNullOrEmpty(sanitized))
            {
                return 0;
            }

            // Example: "Mo\"tor" sanitizes to "Motor". Index 2 holds '"' against 't', so 2 is
            // returned.
            return FindFirstDifference(usString, sanitized);
        }

        [NotNull]
        private static int GetPosOfFirstCharacterRequiringEscapingInLiteralConstant([NotNull] this string usString)
        {
            if (string.IsNullOrEmpty(usString))
            {
                return -1;
            }

            var sanitized = SanitizeLiteralConstant(usString);
            usString = Normalize(usString, keepInvalidCodePoints: true);

            if (string.IsNullOrEmpty(sanitized))
            {
                return 0;
            }

            // Escaping lengthens the string, so a comparison that knows about inserted dollars is
            // used instead of a plain one.
            return FindFirstDifferenceInEscapedString(usString, sanitized);
        }

        [NotNull]
        private static int GetPosOfFirstInvalidCharacterForText(
            [NotNull] this string usString,
            [CanBeNull] ushort[] allowedChars = null)
        {
            if (string.IsNullOrEmpty(usString))
            {
                return -1;
            }

            var sanitized = SanitizeText(usString, allowedChars);
            usString = Normalize(usString, keepInvalidCodePoints: true);

            if (string.IsNullOrEmpty(sanitized))
            {
                return 0;
            }

            // Example: "ab" followed by a control character and "c" sanitizes to "abc". The
            // mismatch at index 2 is returned.
            return FindFirstDifference(usString, sanitized);
        }
        #endregion

        #region Private helpers

        /// <summary>
        /// This whitespace set is used only to trim the ends of names. It covers the listed space
        /// characters plus the range 0x2000 to 0x200A.
        /// </summary>
        private static bool IsWhitespace(ushort usChar)
        {
            switch (usChar)
            {
                case c_Space:
                case c_Nbsp:
                case c_Osm:
                case c_Mvs:
                case c_Nnbsp:
                case c_Mmsp:
                case c_Isp:
                    return true;
                default:
                    return usChar >= c_Start_Spaces && usChar <= c_End_Spaces;
            }
        }

        [NotNull]
        private static int AppendCharWithEscaping(
            [NotNull] string usString,
            int ixChar,
            [NotNull] StringBuilder sResult)
        {
            // Each UTF-16 code unit is handled on its own, so a surrogate pair is escaped as two
            // separate units.
            ushort usChar = usString[ixChar];
            switch (usChar)
            {
                case c_Dollar:
                    sResult.Append((char)usChar);
                    // The returned index is the last character consumed, so the caller's loop
                    // increment steps past a copied escape sequence.
                    ixChar = AppendDollarEscaping(usString, ixChar, sResult);
                    break;
                case c_Tab:
                    sResult.Append("$T");
                    break;
                case c_Lf:
                    sResult.Append("$L");
                    break;
                case c_Ff:
                    sResult.Append("$P");
                    break;
                case c_Cr:
                    sResult.Append("$R");
                    break;
                case c_Apo:
                    sResult.Append("$'");
                    break;
                default:
                    // Remaining control and surrogate units are written as '$' followed by the
                    // code unit in four uppercase hex digits.
                    if (IsControlChar(usChar) || IsSurrogateChar(usChar))
                    {
                        sResult.Append('$');
                        sResult.Append(usChar.ToString("X4"));
                    }
                    else
                    {
                        sResult.Append((char)usChar);
                    }
                    break;
            }
            return ixChar;
        }

        [NotNull]
        private static int AppendDollarEscaping(
            [NotNull] string usString,
            int ixChar,
            [NotNull] StringBuilder sResult)
        {
            var ixNextChar = ixChar + 1;
            // ixNextChar is passed by reference and, on a match, is left on the last character of
            // the escape.
            if (MatchCharEscapeSequence(usString, ref ixNextChar, sResult))
            {
                ixChar = ixNextChar;
            }
            else
            {
                // No valid escape follows, so the dollar is doubled: a lone "$x" becomes "$$x".
                sResult.Append('$');
            }
            return ixChar;
        }

        private static bool MatchCharEscapeSequence(
            [NotNull] string usString,
            ref int ixChar,
            [NotNull] StringBuilder sResult)
        {
            var stringLength = usString.Length;
            // A dollar at the very end has nothing to pair with and is therefore doubled.
            if (ixChar < stringLength)
            {
                // Only the uppercase letters are recognised. "$t" matches neither this list nor a
                // hex sequence, so it becomes "$$t".
                switch (usString[ixChar])
                {
                    case '$':
                    case '\'':
                    case 'L': // c_Lf
                    case 'P': // c_Ff
                    case 'R': // c_Cr
                    case 'T': // c_Tab
                        // A one-character escape needs no index change, because ixChar already
                        // points at that character.
                        sResult.Append(usString[ixChar]);
                        return true;
                }

                // Four hex digits are tried before two. Example: "$4Z" is too short for four
                // digits and "4Z" is not hex, so it becomes "$$4Z".
                if (Match4DigitEscapeSequence(usString, ref ixChar, stringLength, sResult))
                {
                    return true;
                }

                return Match2DigitEscapeSequence(usString, ref ixChar, stringLength, sResult);
            }

            return false;
        }

        private static bool Match4DigitEscapeSequence(
            [NotNull] string usString,
            ref int ixChar,
            int stringLength,
            [NotNull] StringBuilder sResult)
        {
            // Ensures all four indexes ixChar to ixChar+3 exist before reading them.
            if (ixChar + 3 < stringLength)
            {
                if (!IsHexSequence(usString, ixChar, 4))
                {
                    return false;
                }

                sResult.Append(usString[ixChar]);
                sResult.Append(usString[ixChar + 1]);
                sResult.Append(usString[ixChar + 2]);
                sResult.Append(usString[ixChar + 3]);
                // Advancing by three, not four, leaves the index on the last digit for the
                // caller's loop increment.
                ixChar += 3;

                return true;
            }
            return false;
        }

        private static bool Match2DigitEscapeSequence(
            [NotNull] string usString,
            ref int ixChar,
            int stringLength,
            [NotNull] StringBuilder sResult)
        {
            if (ixChar + 1 < stringLength)
            {
                if (!IsHexSequence(usString, ixChar, 2))
                {
                    return false;
                }

                sResult.Append(usString[ixChar]);
                sResult.Append(usString[ixChar + 1]);
                ixChar += 1;

                return true;
            }
            return false;
        }

        private static bool IsHexSequence([NotNull] string usString, int ixChar, int length)
        {
            // Scans the inclusive range ixChar to ixChar+length-1 and accepts digits and hex
            // letters in either case.
            for (var i = ixChar; i <= ixChar + length - 1; ++i)
            {
                if (usString[i] >= '0' && usString[i] <= '9')
                {
                    continue;
                }

                if (usString[i] >= 'A' && usString[i] <= 'F')
                {
                    continue;
                }

                if (usString[i] >= 'a' && usString[i] <= 'f')
                {
                    continue;
                }

                return false;
            }

            return true;
        }

        private static int FindFirstDifference([NotNull] string usString, [NotNull] string sString)
        {
            // If one string is a prefix of the other, the length of the shorter is returned. For
            // example, "abc" plus a control character compared with "abc" gives 3.
            var ixMin = Math.Min(usString.Length, sString.Length);
            for (var i = 0; i < ixMin; ++i)
            {
                if (usString[i] != sString[i])
                {
                    return i;
                }
            }

            if (usString.Length == sString.Length)
            {
                return -1; // equal strings
            }

            return ixMin; // differences due to omission
        }

        private static int FindFirstDifferenceInEscapedString([NotNull] string usString, [NotNull] string sString)
        {
            var ixMin = Math.Min(usString.Length, sString.Length);
            for (var i = 0; i < ixMin; ++i)
            {
                var usChar = usString[i];
                var sChar = sString[i];
                if (usChar != sChar)
                {
                    // A dollar in the sanitized string preceded by another dollar means a lone
                    // dollar was doubled, so the original dollar one position earlier is reported.
                    // Example: "$x" against "$$x" mismatches at 1 and returns 0.
                    if (SingleDollarWasFound(i, sChar, sString))
                    {
                        return i - 1;
                    }

                    // Other escapes start at the mismatch itself. For example, a tab in "a" tab
                    // "b" against "a$Tb" returns 1.
                    return i;
                }
            }

            // Handles a doubled dollar at the very end, e.g. "a$" against "a$$" returns 1.
            if (ixMin < sString.Length && SingleDollarWasFound(ixMin, sString[ixMin], sString))
            {
                return ixMin - 1;
            }

            if (usString.Length == sString.Length)
            {
                return -1; // equal strings
            }

            return ixMin; // differences due to omission
        }

        [NotNull]
        private static string SanitizeName([CanBeNull] this string usString)
        {
            if (string.IsNullOrEmpty(usString))
            {
                return usString;
            }

            usString = Normalize(usString, keepInvalidCodePoints: false);

            // Quotes and control or surrogate units are removed anywhere in the name; whitespace
            // inside the name is kept.
            var usChars = usString
                .Where(c => !(c == c_Quote || IsControlChar(c) || IsSurrogateChar(c)))
                .ToArray();

            var firstLegal = GetFirstLegalCharInName(usChars);
            var lastLegal = GetLastLegalCharInName(usChars);
            // Both helpers return -1 together, when nothing but whitespace is left.
            if (firstLegal == -1 || lastLegal == -1)
            {
                return string.Empty;
            }

            // Example: "  Motor " gives first 2 and last 6, so length 5 yields "Motor".
            var length = lastLegal - firstLegal + 1;
            return new string(usChars, firstLegal, length);
        }

        [NotNull]
        private static string SanitizeLiteralConstant([CanBeNull] this string usString)
        {
            if (string.IsNullOrEmpty(usString))
            {
                return usString;
            }

            usString = Normalize(usString, keepInvalidCodePoints: false);

            // The capacity is only a starting size, since escapes can make the result longer.
            var sResult = new StringBuilder(usString.Length);
            for (var ixChar = 0; ixChar < usString.Length; ++ixChar)
            {
                ixChar = AppendCharWithEscaping(usString, ixChar, sResult);
            }

            return sResult.ToString();
        }

        [NotNull]
        private static string SanitizeText([CanBeNull] this string usString, [CanBeNull] ushort[] allowedChars = null)
        {
            if (string.IsNullOrEmpty(usString))
            {
                return usString;
            }

            usString = Normalize(usString, keepInvalidCodePoints: false);

            // A character is kept if it is in the allow list or is neither a control nor a
            // surrogate unit. The allow list therefore only matters for control characters such as
            // tab, line feed and carriage return.
            var usChars = usString
                .Where(c => IsAllowedChar(c, allowedChars) || (!IsControlChar(c) && !IsSurrogateChar(c)))
                .ToArray();

            return new string(usChars);
        }

        private static bool IsAllowedChar(ushort usChar, [CanBeNull] ushort[] allowChars = null)
        {
            // A null or empty list allows nothing extra.
            if (allowChars == null || allowChars.Length == 0)
            {
                return false;
            }

            foreach (var allowChar in allowChars)
            {
                if (usChar == allowChar)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsControlChar(ushort usChar)
        {
            // Tab, line feed and carriage return fall in the first range, so the multi-line rule
            // sets need the allow list to keep them. Every unit from 0xFFF9 upward also counts
            // here.
            return (usChar <= c_End_1St_Control_Chars)
                || (usChar >= c_Start_2Nd_Control_Chars && usChar <= c_End_2Nd_Control_Chars)
                || (usChar >= c_Start_Zwb_Chars && usChar <= c_End_Zwb_Chars)
                || (usChar >= c_Start_Sb_Chars && usChar <= c_End_Sb_Chars)
                || (usChar >= c_Start_Sas_Chars && usChar <= c_End_Sas_Chars)
                || (usChar == c_Bom)
                || (usChar >= c_Start_Ir_Chars)
                || (usChar >= c_Start_Nc_Chars);
        }

        private static bool IsSurrogateChar(ushort usChar)
        {
            // The range is inclusive and includes both halves of valid pairs, so characters
            // outside the Basic Multilingual Plane are removed entirely by the text and name
            // rules.
            return (usChar >= c_Start_Surrogate_Pairs) && !(usChar > c_End_Surrogate_Pairs);
        }

        private static int GetFirstLegalCharInName([NotNull] char[] usName)
        {
            for (var @char = 0; @char < usName.Length; @char++)
            {
                // Returns the first non-whitespace index, or -1 when there is none.
                if (!IsWhitespace(usName[@char]))
                {
                    return @char;
                }
            }

            return -1;
        }

        private static int GetLastLegalCharInName([NotNull] char[] usName)
        {
            for (var @char = usName.Length - 1; @char >= 0; @char--)
            {
                if (!IsWhitespace(usName[@char]))
                {
                    return @char;
                }
            }

            return -1;
        }

        private static bool SingleDollarWasFound(int ixChar, char sChar, string sString)
        {
            const ushort c_Dollar = 0x0024;
            // True when the sanitized character is a dollar and the one before it is also a
            // dollar, i.e. the index sits on the second half of "$$".
            return (ixChar > 0) && (sChar == c_Dollar) && (sString[ixChar - 1] == c_Dollar);
        }

        /// <summary>
        /// Normalize the given string.
        /// Normalization removes diacriticals, ligatures and other character combinations.
        /// </summary>
        /// <param name="usString">The string to be normalized.</param>
        /// <param name="keepInvalidCodePoints">
        /// An optional flag to keep code points, which correspond to unassigned characters, in input string <paramref name="usString"/>.
        /// Such code points are dropped, if this flag is <c>false</c>. Can cause additional performance overhead.
        /// </param>
        /// <returns>Normalized string.</returns>
        [NotNull]
        private static string Normalize([NotNull] string usString, bool keepInvalidCodePoints = false)
        {
            try
            {
                // The parameterless String.Normalize uses Form C. It throws ArgumentException when
                // the string contains invalid code points, such as an unpaired surrogate.
                return usString.Normalize();
            }
            catch (ArgumentException)
            {
                // The fallback normalizes what it can instead of failing the whole string.
                return NormalizeValidTextElements(usString, keepInvalidCodePoints);
            }
        }

        [NotNull]
        private static string NormalizeValidTextElements([NotNull] string usString, bool keepInvalidCodePoints = false)
        {
            var sb = new StringBuilder(usString.Length);
            // Each text element from StringInfo is normalized on its own, so one invalid element
            // does not spoil the rest.
            for (var textElementEnumerator = StringInfo.GetTextElementEnumerator(usString);
                 textElementEnumerator.MoveNext();
                )
            {
                var chElem = textElementEnumerator.GetTextElement();
                try
                {
                    sb.Append(chElem.Normalize());
                }
                catch (ArgumentException)
                {
                    // The check paths keep invalid elements unchanged, while the sanitize paths
                    // drop them.
                    if (keepInvalidCodePoints)
                    {
                        sb.Append(chElem);
                    }
                }
            }

            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// Shared allow lists for the two multi-line rule sets. They are passed by reference on
        /// every call.
        /// </summary>
        private static readonly ushort[] s_MultiLineSkipCR = { c_Tab, c_Lf };
        private static readonly ushort[] s_MultiLine = { c_Tab, c_Lf, c_Cr };
    }
}
