/*
 * Converts between named values, which are a dictionary from names to ValueUnion numbers, and the
 * text shown for them, such as "Red (5)". FormatNamedValues writes each entry as its name followed
 * by the decimal value in brackets. TryGetNamedValueFromText reads either that form, with the
 * digits in the radix notation of the display format, or a bare name, and checks the result
 * against the dictionary. GetStringValue gives the decimal text for the signal's integer type and
 * is the value form used in every comparison.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.TechTrace.Editor.Common.Service;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal class NamedValueFormatterHelper : INamedValueFormatterHelper
    {
        /// <summary>
        /// The four patterns accept the same "Name (value)" shape with an optional sign;
        /// hexadecimal, octal and binary values carry a 16#, 8# or 2# prefix and may contain
        /// underscores.
        /// </summary>
        private static readonly string s_IntPattern = @"^(?<Name>\w+) \((?<Sign>[+-]?)(?<Value>\d+)\)$";
        private static readonly string s_HexPattern = @"^(?<Name>\w+) \((?<Sign>[+-]?)(?<Value>16#[0-9A-Fa-f_]+)\)$";
        private static readonly string s_OctPattern = @"^(?<Name>\w+) \((?<Sign>[+-]?)(?<Value>8#[0-7_]+)\)$";
        private static readonly string s_BinPattern = @"^(?<Name>\w+) \((?<Sign>[+-]?)(?<Value>2#[0-1_]+)\)$";

        private const string s_Name = @"Name";
        private const string s_Value = @"Value";
        private const string s_Sign = @"Sign";

        private static INamedValueFormatterHelper s_Instance;

        public static INamedValueFormatterHelper Instance => s_Instance ?? (s_Instance = new NamedValueFormatterHelper());


        private NamedValueFormatterHelper()
        {
        }

        public string GetStringValue(ValueUnion unionValue, TraceConfigurationSignalTypeCode dataTypeCode)
        {
            string value = string.Empty;
            // Only integer type codes are handled; any other code, such as Double, returns an
            // empty string.
            switch (dataTypeCode)
            {
                case TraceConfigurationSignalTypeCode.SInt:
                    value = unionValue.SByte.ToString(CultureInfo.InvariantCulture);
                    break;
                case TraceConfigurationSignalTypeCode.Byte:
                    value = unionValue.Byte.ToString(CultureInfo.InvariantCulture);
                    break;
                case TraceConfigurationSignalTypeCode.Int:
                    value = unionValue.Int16.ToString(CultureInfo.InvariantCulture);
                    break;
                case TraceConfigurationSignalTypeCode.UInt:
                    value = unionValue.UInt16.ToString(CultureInfo.InvariantCulture);
                    break;
                case TraceConfigurationSignalTypeCode.DInt:
                    value = unionValue.Int32.ToString(CultureInfo.InvariantCulture);
                    break;
                case TraceConfigurationSignalTypeCode.UDInt:
                    value = unionValue.UInt32.ToString(CultureInfo.InvariantCulture);
                    break;
                case TraceConfigurationSignalTypeCode.LInt:
                    value = unionValue.Int64.ToString(CultureInfo.InvariantCulture);
                    break;
                case TraceConfigurationSignalTypeCode.ULInt:
                    value = unionValue.UInt64.ToString(CultureInfo.InvariantCulture);
                    break;
            }

            return value;
        }

        public void AllowDoubleValues(TraceDisplayFormat displayFormat, TraceConfigurationSignalTypeCode typeCode, out TraceDisplayFormat changedDisplayFormat, out TraceConfigurationSignalTypeCode changedTypeCode)
        {
            changedDisplayFormat = displayFormat;
            changedTypeCode = typeCode;
            // Boolean, character and string formats are remapped to an integer format with type
            // Double; every other pair is returned unchanged.
            if (displayFormat == TraceDisplayFormat.Boolean ||
                displayFormat == TraceDisplayFormat.Character ||
                displayFormat == TraceDisplayFormat.String)
            {
                changedDisplayFormat = TraceDisplayFormat.Integer;
                changedTypeCode = TraceConfigurationSignalTypeCode.Double;
            }
        }

        public bool TryGetNamedValueFromText(string inputText, IDictionary<string, ValueUnion> namedValues, TraceDisplayFormat traceDisplayFormat, TraceConfigurationSignalTypeCode dataTypeCode,
            out string namedValue)
        {
            namedValue = null;

            if (string.IsNullOrEmpty(inputText))
            {
                return false;
            }

            // The pattern is chosen by display format, and every format other than hexadecimal,
            // octal and binary uses the decimal pattern.
            var regEx = GetRegularExpression(traceDisplayFormat);
            if (regEx.IsMatch(inputText))
            {
                var groups = regEx.Match(inputText).Groups;
                var nvtName = groups[s_Name].Value;
                // The sign is joined back onto the value, so "Red (-16#1F)" gives "-16#1F"; the
                // value is returned in the typed radix form, not converted.
                var nvtValue = groups[s_Sign].Value + groups[s_Value].Value;

                // With no dictionary, any well-formed text is accepted; otherwise the name must
                // exist and its value must equal the typed value.
                if (namedValues == null || IsNvtValueValid(nvtValue, nvtName, namedValues, dataTypeCode))
                {
                    namedValue = nvtValue;
                }
            }
            else
            {
                if (namedValues != null)
                {
                    // Text not in the "Name (value)" form is taken as a bare name and matched
                    // without regard to case; an empty result, as for an unsupported type code, is
                    // rejected.
                    string nvtValue = GetNvtValueByName(inputText, namedValues, dataTypeCode);
                    if ((nvtValue != null) && (!string.IsNullOrEmpty(nvtValue)))
                    {
                        namedValue = nvtValue;
                    }
                }
            }

            return namedValue != null;
        }

        public IList<string> FormatNamedValues(IDictionary<string, ValueUnion> namedValues, TraceConfigurationSignalTypeCode typeCode)
        {
            // The value is always written in decimal, whatever the display format, so the output
            // matches the decimal pattern.
            return namedValues.Select(namedValue => $"{namedValue.Key} ({GetStringValue(namedValue.Value, typeCode)})").ToList();
        }

        public object ExtractValueFromText(string nvtFormattedText)
        {
            object nvtValue = null;

            // Takes the text between the first opening bracket and the closing bracket after it:
            // "Red (5)" gives 5.0, while a radix form such as 16#1F does not parse and gives null.
            if (double.TryParse(nvtFormattedText.Split('(', ')')[1], out double result))
            {
                nvtValue = result;
            }

            return nvtValue;
        }

        private bool IsNvtValueValid(string nvtValue, string nvtName, IDictionary<string, ValueUnion> namedValues, TraceConfigurationSignalTypeCode dataTypeCode)
        {
            string nvtValueString = GetNvtValueByName(nvtName, namedValues, dataTypeCode);
            // Compares against the decimal text from GetStringValue; a hex, octal or binary
            // entry is first converted to its decimal text.
            return (nvtValueString != null) && ToDecimalText(nvtValue) == nvtValueString;
        }

        private static string ToDecimalText(string nvtValue)
        {
            int hashIndex = nvtValue.IndexOf('#');
            if (hashIndex < 0)
            {
                return nvtValue;
            }

            // Only a minus sign is kept and a plus is dropped; zero also loses its sign, so
            // "-16#0" gives "0", which matches the decimal text of zero.
            bool hasSign = nvtValue.StartsWith("-", StringComparison.Ordinal) || nvtValue.StartsWith("+", StringComparison.Ordinal);
            string sign = nvtValue.StartsWith("-", StringComparison.Ordinal) ? "-" : string.Empty;
            int radixStart = hasSign ? 1 : 0;
            try
            {
                // Example: "-16#1_F" gives radix 16 and digits "1F", so the value is 31 and the
                // text is "-31". Any failure, including a radix that Convert.ToUInt64 does not
                // accept, returns the input unchanged, and that text still contains '#', so it
                // never equals the decimal text.
                int radix = int.Parse(nvtValue.Substring(radixStart, hashIndex - radixStart), CultureInfo.InvariantCulture);
                string digits = nvtValue.Substring(hashIndex + 1).Replace("_", string.Empty);
                ulong value = Convert.ToUInt64(digits, radix);
                return (value == 0 ? string.Empty : sign) + value.ToString(CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return nvtValue;
            }
            catch (OverflowException)
            {
                return nvtValue;
            }
            catch (ArgumentException)
            {
                return nvtValue;
            }
        }

        private string GetNvtValueByName(string nvtName, IDictionary<string, ValueUnion> namedValues, TraceConfigurationSignalTypeCode dataTypeCode)
        {
            string nvtValueString = null;
            foreach (var item in namedValues)
            {
                // Names are compared without regard to case, using invariant lowering, and the
                // first matching entry wins.
                if (item.Key.ToLower(CultureInfo.InvariantCulture) == nvtName.ToLower(CultureInfo.InvariantCulture))
                {
                    nvtValueString = GetStringValue(item.Value, dataTypeCode);
                    break;
                }
            }

            return nvtValueString;
        }

        private Regex GetRegularExpression(TraceDisplayFormat displayFormat)
        {
            string regExPattern;
            switch (displayFormat)
            {
                case TraceDisplayFormat.Hexadecimal:
                    regExPattern = s_HexPattern;
                    break;
                case TraceDisplayFormat.Octal:
                    regExPattern = s_OctPattern;
                    break;
                case TraceDisplayFormat.Binary:
                    regExPattern = s_BinPattern;
                    break;
                default:
                    regExPattern = s_IntPattern;
                    break;
            }

            // ReSharper disable once UseObjectOrCollectionInitializer
            // ReSharper disable once StringLiteralTypo
            var regEx = new Regex(regExPattern, RegexOptions.Compiled);
            return regEx;
        }
    }
}
