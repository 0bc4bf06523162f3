/*
 * Parses "base#digits" text, the form FormatterBase produces, into a number. The constructor
 * builds an anchored regex whose digit class fits the base and also allows '_'. TryParse drops the
 * underscores, accumulates the value as a ulong with an overflow check, and returns it as a
 * double.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    public class ParserBase
    {
        private readonly Regex regex;

        /// <summary>
        /// char for break small number to separate
        /// in ParamGrid as "_"
        /// </summary>
        private const char s_Separator = '_';

        /// <summary>
        ///  base of digit
        ///  bin = 2
        ///  oct = 8
        ///  hex = 16
        /// </summary>
        private readonly uint m_NumBase;

        public ParserBase(uint numBase)
        {
            m_NumBase = numBase;
            string pattern;

            if (m_NumBase <= 10)
            {
                // For bases up to 10, the class covers 0 through base−1, so base 8 gives
                // "^8#([0-7_]+)$".
                pattern = $@"^{m_NumBase}#([0-{m_NumBase - 1}_]+)$";
            }
            else
            {
                // For base 16, 'A' + 16 − 1 − 10 is 'F', which gives the class [0-9A-Fa-f_],
                // matching either case.
                var upper = (char)('A' + m_NumBase - 1 - 10);
                var lower = char.ToLower(upper, CultureInfo.InvariantCulture);
                pattern = $@"^{m_NumBase}#([0-9A-{upper}a-{lower}_]+)$";
            }

            regex = new Regex(pattern, RegexOptions.Compiled);
        }

        public bool TryParse(string str, out double result)
        {
            ulong toReturn = 0;

            // Anything besides the prefix and allowed digits fails, including surrounding spaces
            // and a minus sign.
            var match = regex.Match(str);
            if (match.Success)
            {
                var stringNumber = match.Groups[1].Value;
                // Underscores may appear anywhere and are skipped, so "2#___" parses as 0 and
                // succeeds.
                for (var i = 0; i < stringNumber.Length; i++)
                    if (stringNumber[i] != s_Separator)
                    {
                        // Letters are upper-cased first, because GetDigit only handles 'A' and
                        // above.
                        var digit = GetDigit(char.ToUpper(stringNumber[i], CultureInfo.InvariantCulture));
                        // This rejects any digit that would push toReturn × base + digit past
                        // ulong.MaxValue. For example, 17 significant hex digits fail, while
                        // "16#FFFF_FFFF_FFFF_FFFF" succeeds.
                        if (toReturn > (ulong.MaxValue - digit) / m_NumBase)
                        {
                            result = 0;
                            return false;
                        }
                        toReturn = toReturn * m_NumBase + digit;
                    }
            }

            // With no match, result is 0 and false is returned.
            result = toReturn;

            return match.Success;
        }

        private byte GetDigit(char chDigit)
        {
            int res;

            // Characters above '9' are taken as letters starting at 10. The regex has already
            // limited them to the base's range.
            if (chDigit>'9')
            {
                res = chDigit - 'A' + 10;
            }
            else
            {
                res = chDigit - '0';
            }

            return (byte)res;
        }
    }

    public class BinParser : ParserBase
    {
        public BinParser()
            : base(2)
        {
        }
    }

    public class OctParser : ParserBase
    {
        public OctParser()
            : base(8)
        {
        }
    }

    /// <summary>
    /// Accepts text such as "16#FF_FF", the form HexFormatter writes.
    /// </summary>
    public class HexParser : ParserBase
    {
        public HexParser()
            : base(16)
        {
        }
    }
}
