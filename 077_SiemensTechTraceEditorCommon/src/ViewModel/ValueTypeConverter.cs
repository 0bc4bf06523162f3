/*
 * Converts between user-entered text and numeric values for property editing. Parsing strips
 * underscores and spaces and yields a ulong, long or double depending on sign and decimal
 * separator. Generic input uses the caller's culture; other input types use the invariant culture,
 * with a comma also accepted as the separator. Text that fits none of these throws a
 * TypeConversionException. Formatting goes the other way and, for PLC input, gives values that
 * read as an int a trailing ".0". The input type and a fixed three decimal places are also
 * published through INumericFormatServiceProvider.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.TechTrace.Editor.Common.CultureVariant;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
  /// <summary>
  /// This <c>TypeConverter</c> converts between object and string representations.<br/>
  /// (e.g. 30 to '30') 
  /// </summary>
  internal class ValueTypeConverter : TypeConverter, INumericFormatServiceProvider
  {
    private readonly InputType m_InputType;
    /// <summary>
    /// Reported as DecimalPlaces to numeric format consumers; the conversions in this class do not
    /// read it.
    /// </summary>
    private const int m_DecimalPlaces = 3;

    /// <summary>
    /// Construct a ValueTypeConverter
    /// </summary>
    /// <param name="inputType">The desired input type</param>
    public ValueTypeConverter(InputType inputType)
    {
      m_InputType = inputType;
    }

    #region INumericFormatServiceProvider members

    /// <inheritdoc/>
    InputType INumericFormatServiceProvider.InputType => m_InputType;

    /// <inheritDoc/>
    int INumericFormatServiceProvider.DecimalPlaces => m_DecimalPlaces;

    #endregion

    #region Overrides of TypeConverter

    /// <inheritdoc/>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == null)
        throw new ArgumentNullException(nameof(sourceType));

      // String, MultiLanguageString and ValueType sources are accepted; anything else falls to the
      // base TypeConverter.
      if (sourceType.Equals(typeof(string)) ||
          sourceType.Equals(typeof(MultiLanguageString)) ||
          sourceType.Equals(typeof(ValueType)))
        return true;

      return base.CanConvertFrom(context, sourceType);
    }

    /// <inheritdoc/>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == null)
        throw new ArgumentNullException(nameof(destinationType));

      if (destinationType.Equals(typeof(string)) ||
          destinationType.Equals(typeof(MultiLanguageString)) ||
          destinationType.Equals(typeof(ValueType)))
        return true;

      return base.CanConvertTo(context, destinationType);
    }

    #endregion Overrides of TypeConverter

    /// <summary>
    /// Convert from a string, MultilanguageString or ValueType to a string/ValueType depending on InputType.<br/>
    /// Throws exception if given values does not fit to inputType and culture.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      bool invalid = false;
      object convertedValue = value;

      if (value == null)
        return convertedValue;

      // Convert MultiLanguageString to string
      Type valueType = value.GetType();

      // nothing to do if already of requested result type
      if (valueType == typeof(ValueType))
        return convertedValue;

      if (valueType == typeof(MultiLanguageString))
      {
        // A MultiLanguageString is reduced to its string form and then parsed like any other text.
        convertedValue = ((MultiLanguageString)value).ToString();
        valueType = typeof(string);
      }

      if (valueType == typeof(string))
      {
        if (m_InputType == InputType.Generic)
          convertedValue = ConvertFromString(culture, convertedValue.ToString(), out invalid);
        else
        {
          // Non-generic input ignores the caller's culture.
          culture = CultureInfo.InvariantCulture;
          convertedValue = ConvertToIECStandard(culture, convertedValue.ToString(), out invalid);
        }
            
      }

      if (invalid)
      {
        // Reached when the parser flagged the text, e.g. "1.2.3" or "abc".
        throw new TypeConversionException(new MultiLanguageString("TypeConverter_InvalidFormat",
            typeof(CommonResource)));
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from a value to a string.<br/>
    /// The function throws an exception, if the given value has no knowledge of how to convert to the destinationType.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(ValueType))
      {
        return value;
      }

      if (destinationType == typeof(string) ||
          destinationType == typeof(MultiLanguageString))
      {
        // PLC values are formatted with the invariant culture and others with the caller's
        // culture; null becomes an empty string.
        string valueStr = value != null ? Convert.ToString(value, m_InputType == InputType.Plc ? CultureInfo.InvariantCulture : culture) : string.Empty;
        // In that case the value type for e.g. IEC61131 standard should be REAL instead of int, but input type is not known.
        // This will work for the really simple case:
        var isNumeric = int.TryParse(valueStr, out _);
        // For PLC input, the value 30 becomes "30" and then "30.0", while 2.5 stays "2.5" because
        // it does not parse as an int.
        valueStr = m_InputType == InputType.Plc && isNumeric ? valueStr.Trim() + ".0" : valueStr;

        if (destinationType == typeof(MultiLanguageString))
          return new MultiLanguageString(valueStr);

        return valueStr;
      }

      // Other destinations fall to the base converter, which throws if it cannot convert.
      return base.ConvertTo(context, culture, value, destinationType);
    }

    private ValueType ConvertFromString(CultureInfo culture, string value, out bool invalid)
    {
      invalid = false;
      // Digit group markers written as underscores or spaces are removed first, so "1_000" and "1
      // 000" both parse as 1000.
      string currentText = Regex.Replace(value, "[_ ]", string.Empty)
          .Trim();
      // Splitting on the culture's decimal separator and subtracting one counts its occurrences,
      // e.g. "1.5.2" splits into three parts, so two separators, and is rejected.
      int numDecimalSeps = currentText.Split(new[] { culture.NumberFormat.NumberDecimalSeparator }, StringSplitOptions.None).Length - 1;
      bool startsWithMinus = currentText.StartsWith(culture.NumberFormat.NegativeSign);
      if (numDecimalSeps > 1)
        invalid = true;
      if (!invalid)
      {
        if (numDecimalSeps == 0 && !startsWithMinus)
        {
          // Unsigned parse for plain whole numbers; a value beyond ulong range, such as twenty
          // nines, fails here and falls through to the double parse below.
          invalid = !ulong.TryParse(currentText, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite,
              culture, out ulong result);
          if (!invalid)
            return result;
        }
        else if (numDecimalSeps == 0 && startsWithMinus)
        {
          invalid = !long.TryParse(currentText, NumberStyles.Integer, culture, out long result);
          if (!invalid)
            return result;
        }
        if (numDecimalSeps == 1 || invalid)
        {
          // Reached for one separator or after a failed integer parse; the result is returned even
          // when invalid, and ConvertFrom then throws because of the flag.
          invalid = !double.TryParse(currentText, NumberStyles.Float, culture, out double result);
          return result;
        }
      }
      return null;
    }

    private ValueType ConvertToIECStandard(CultureInfo culture, string value, out bool invalid)
    {
      invalid = false;
      string currentText = Regex.Replace(value, "[_ ]", string.Empty)
          .Trim();
      // Comma and dot both act as the decimal separator, so "1,5" and "1.5" both become 1.5, and
      // "1,000" becomes 1.0.
      currentText = currentText.Replace(',', '.');
      int numDecimalSeps = currentText.Split(new[] { '.' }, StringSplitOptions.None).Length - 1;
      bool startsWithMinus = currentText.StartsWith(culture.NumberFormat.NegativeSign);
      if (numDecimalSeps > 1)
        invalid = true;
      if (!invalid)
      {
        if (numDecimalSeps == 0 && !startsWithMinus)
        {
          invalid = !ulong.TryParse(currentText, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite,
              culture, out ulong result);
          if (!invalid)
            return result;
        }
        else if (numDecimalSeps == 0 && startsWithMinus)
        {
          invalid = !long.TryParse(currentText, NumberStyles.Integer, culture, out long result);
          if (!invalid)
            return result;
        }
        if (numDecimalSeps == 1 || invalid)
        {
          // Parsed with the invariant culture passed in by ConvertFrom, where the dot is the
          // separator after the comma replacement above.
          invalid = !double.TryParse(currentText, NumberStyles.Float, culture, out double result);
          return result;
        }
      }

      return null;
    }
  }
}
