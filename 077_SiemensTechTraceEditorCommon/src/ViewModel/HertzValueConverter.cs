/*
 * Converts frequency text to and from a double for property editing, accepting an optional sign,
 * digits with a dot or comma decimal part, and an optional case-insensitive "Hz" suffix.
 * ConvertFrom validates the text with the compiled regex, rebuilds the number from its captured
 * groups and parses it with the given culture. ConvertTo renders a double in that culture with a "
 * Hz" suffix, which ConvertFrom accepts again. Anything else raises TypeConversionException with a
 * localized message.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.TechTrace.Editor.Model;
using Siemens.TechTrace.Editor.Common.CultureVariant;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    internal class HertzValueConverter : TypeConverter
    {
        /// <summary>
        /// These names must match the named groups in s_InputPattern, since ConvertFrom reads
        /// Match.Groups by them.
        /// </summary>
        private const string s_SignGroup = "sign";
        private const string s_NumberGroup = "number";
        private const string s_HertzGroup = "hertz";
        private const string s_DecimalSeparatorGroup = "decimalSeparator";

        /// <summary>
        /// Regular expression for number which could be e.g. [+|-]0.0156[HZ].
        /// </summary>
        private static readonly string s_InputPattern = @"^\s*(?<sign>[\-|\+])?(?<number>\d+((?<decimalSeparator>(\.|\,))\d+)?)\s*(?<hertz>(?i)HZ(?-i))?\s*$";
        /// <summary>
        /// ExplicitCapture keeps only the named groups, so the unnamed parentheses in the pattern
        /// capture nothing.
        /// </summary>
        private static readonly Regex s_InputRegex = new Regex(s_InputPattern, RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        private const double s_DefaultValue = 0.0;

        #region class TypeConverter

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string stringValue = value as string;
            if (stringValue != null)
            {
                // Empty text maps to 0.0 rather than an error; whitespace-only text still fails
                // the regex, which needs at least one digit.
                if (stringValue == string.Empty)
                {
                    return s_DefaultValue;
                }

                Match match = s_InputRegex.Match(stringValue);
                if (match.Success)
                {
                    // Only sign and digits are kept, dropping surrounding whitespace and the Hz
                    // suffix: " -0,0156 hz " becomes "-0,0156".
                    string cleanedString = match.Groups[s_SignGroup].Value + match.Groups[s_NumberGroup].Value;
                    string decimalSeparator = match.Groups[s_DecimalSeparatorGroup].Value;
                    if (!string.IsNullOrEmpty(decimalSeparator))
                    {// replace the decimal separator to the decimal separator of the current language
                        // With a culture whose separator is ".", "-0,0156" becomes "-0.0156" and
                        // parses to -0.0156.
                        cleanedString = cleanedString.Replace(decimalSeparator, culture.NumberFormat.NumberDecimalSeparator);
                    }

                    double convertedValue;
                    if (double.TryParse(cleanedString, NumberStyles.Float, culture, out convertedValue))
                    {
                        return convertedValue;
                    }
                }
            }

            // Reached for non-string input, text the regex rejects, or text the culture cannot
            // parse.
            throw new TypeConversionException(new MultiLanguageString("TypeConverter_InvalidFormat", typeof(CommonResource)));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is double)
            {
                double doubleValue = (double)value;
                if (destinationType == typeof(string))
                {
                    // For example, 50.5 in an invariant culture yields "50.5 Hz".
                    return doubleValue.ToString(culture) + " Hz";
                }
            }

            throw new TypeConversionException(new MultiLanguageString("TypeConverter_InvalidFormat", typeof(CommonResource)));
        }

        #endregion

    }
}
