/*
 * Turns user text back into an integer by resolving named values. It accepts a bare name, the form
 * "Name (±number)", or a plain number. GetStringValue converts the text to a numeric string and
 * reports whether a name in the text really belongs to its number. The public overloads then parse
 * that string as long or ulong.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class NamedValueParser
    {
        /// <summary>
        /// The pattern needs word characters, exactly one space, and digits with an optional sign
        /// inside parentheses, for example "Run (+5)".
        /// </summary>
        private static readonly string s_Pattern = @"^(?<Name>\w+) \((?<Sign>[+-]?)(?<Value>\d+)\)$";

        private static readonly Regex s_Regex = new Regex(s_Pattern, RegexOptions.Compiled);

        private const string s_Name = "Name";
        private const string s_Value = "Value";
        private const string s_Sign = "Sign";

        /// <summary>
        /// The key is a numeric string and the value is a name. A name is looked up by value and
        /// gives back its key.
        /// </summary>
        private readonly IDictionary<string, string> m_NamedValues;

        public NamedValueParser(IDictionary<string, string> namedValues)
        {
            m_NamedValues = namedValues;
        }

        public bool TryParse(string namedValue, out long parsedValue)
        {
            parsedValue = 0;
            string stringValue;
            // parsedValue stays 0 when resolving fails. The parse is skipped in that case because
            // && short-circuits.
            return GetStringValue(namedValue, out stringValue) && long.TryParse(stringValue, out parsedValue);
        }

        public bool TryParse(string namedValue, out ulong parsedValue)
        {
            parsedValue = 0;
            string stringValue;
            // This overload works like the long one, but a leading '-' makes ulong.TryParse fail.
            return GetStringValue(namedValue, out stringValue) && ulong.TryParse(stringValue, out parsedValue);
        }

        private bool GetStringValue(string namedValue, out string stringValue)
        {
            bool result = true;

            // Leading and trailing whitespace is ignored. A null argument throws here.
            namedValue = namedValue.Trim();
            if (m_NamedValues.Values.Contains(namedValue))
            {
                // A bare name gives the key of the first entry with that name.
                stringValue = m_NamedValues.First(kvp => kvp.Value == namedValue).Key;
            }
            else if (s_Regex.IsMatch(namedValue))
            {
                var groups = s_Regex.Match(namedValue).Groups;
                var name = groups[s_Name].Value;
                var sign = groups[s_Sign].Value;
                var value = groups[s_Value].Value;
                stringValue = sign + value;

                // The pair keeps the sign only when it is '-', so "Run (+5)" and "Run (5)" both
                // look up key "5". The name must match as well.
                KeyValuePair<string, string> kvp  = new KeyValuePair<string, string>((sign == "-") ? stringValue : value, name);
                // The pair is checked as a whole, so a number with the wrong name makes the result
                // false even though stringValue is set.
                result = m_NamedValues.Contains(kvp);
            }
            else
            {
                // Text that is neither a known name nor "Name (number)" is passed through, so
                // plain numbers parse directly.
                stringValue = namedValue;
            }

            return result;
        }
    }
}
