/*
 * Converts x-axis values to display text for property editing and parses the text back, where the
 * stored value is a double: a nanosecond count in time-based modes and a plain number in index
 * mode. AxisDifferenceValueTypeConverter formats values as numbers with a unit suffix.
 * AxisValueTypeConverter also renders absolute time as a culture-formatted local date and time.
 * Both fix the axis mode, time unit and axis range at construction. An Automatic unit is resolved
 * through TimeUnitHelper.GetBestFitTimeUnit on the range, and GetTimeUnitString supplies the
 * suffix for both classes. Failures during parsing are rethrown as TypeConversionException.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

using Siemens.TechTrace.Editor.Common.CultureVariant;
using Siemens.TechTrace.Editor.Interfaces.Presentation;


namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// Converter from TraceTime to Duration
    /// </summary>
    internal class AxisDifferenceValueTypeConverter : ValueTypeConverter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisDifferenceValueTypeConverter"/> class.
        /// </summary>
        /// <param name="xAxisMode">Mode of the XAxis.</param>
        /// <param name="axisTimeUnit">Selected axis time unit.</param>
        /// <param name="axisRange">Gets the current range of this <see cref="XAxisX0properties"/>.</param>
        public AxisDifferenceValueTypeConverter(XAxisMode xAxisMode, TimeUnit axisTimeUnit, double axisRange)
            : base(InputType.Decimal)
        {
            // The mode, unit and range are fixed for this instance, so a change on the axis needs
            // a new converter.
            m_XAxisMode = xAxisMode;
            m_AxisTimeUnit = axisTimeUnit;
            m_AxisRange = axisRange;
            // The shared helper decides in ConvertTo which modes count as time-based.
            m_XAxisModeHelper = _Helper.XAxisModeHelper.Instance;
        }

        #endregion

        /// <summary>
        /// Convert to DisplayString
        /// </summary>
        /// <param name="tu">Time unit</param>
        /// <returns>the string displayed in textbox</returns>
        public static string GetTimeUnitString(TimeUnit tu)
        {
            string timeUnit;
            // Maps a unit to its short display suffix. MilliSeconds, Automatic and any value not
            // listed all fall to the default branch and give the millisecond suffix.
            switch (tu)
            {
                case TimeUnit.NanoSeconds:
                    timeUnit = TimeUnitHelper.ShortTimeUnitNanoSeconds;
                    break;
                case TimeUnit.MicroSeconds:
                    timeUnit = TimeUnitHelper.ShortTimeUnitMicroSeconds;
                    break;
                case TimeUnit.MilliSeconds:
                default:
                    timeUnit = TimeUnitHelper.ShortTimeUnitMilliSeconds;
                    break;
                case TimeUnit.Seconds:
                    timeUnit = TimeUnitHelper.ShortTimeUnitSeconds;
                    break;
                case TimeUnit.Minutes:
                    timeUnit = TimeUnitHelper.ShortTimeUnitMinutes;
                    break;
                case TimeUnit.Hours:
                    timeUnit = TimeUnitHelper.ShortTimeUnitHours;
                    break;
                case TimeUnit.Days:
                    timeUnit = TimeUnitHelper.ShortTimeUnitDays;
                    break;
            }
            return timeUnit;
        }

        #region TypeConverter member overrides

        /// <summary>
        /// Convert from a display value to a single value. 
        /// </summary>
        /// <param name="context">Input context.</param>
        /// <param name="culture">Input culture info.</param>
        /// <param name="value">Input value.</param>
        /// <returns>Output value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Any exception from parsing or casting below, including an InvalidCastException when
            // a non-string reaches the AbsoluteTime branch, is caught and rethrown with the input
            // value appended to its message.
            try
            {
                switch (m_XAxisMode)
                {
                    // Any mode not handled explicitly is parsed like Index mode.
                    default:
                    case XAxisMode.Index:
                        {
                            // Doubles pass through unchanged, and all other input is parsed as a
                            // decimal number.
                            if (value is double)
                            {
                                return value;
                            }

                            var converter = new DoubleTypeConverter(InputType.Decimal);
                            return converter.ConvertFrom(value);
                        }

                    case XAxisMode.AbsoluteTime:
                        {
                            // The exact format comes from a localized resource and is applied with
                            // the invariant culture. The parsed span is converted through its
                            // total milliseconds to nanoseconds.
                            var duration = TimeSpan.ParseExact((string)value, s_Format.ToString(), CultureInfo.InvariantCulture);
                            return TimeUnitHelper.ConvertToNanoSeconds(duration.TotalMilliseconds, TimeUnit.MilliSeconds);
                        }

                    case XAxisMode.Difference:
                        {
                            double input;
                            // The number is read in the axis unit and scaled to nanoseconds. For
                            // example, 2.5 with MilliSeconds gives 2,500,000.
                            if (value is double)
                            {
                                input = (double)value;
                            }
                            else
                            {
                                var converter = new DoubleTypeConverter(InputType.Decimal);
                                input = (double)converter.ConvertFrom(value);
                            }

                            return TimeUnitHelper.ConvertToNanoSeconds(input, m_AxisTimeUnit);
                        }
                }
            }
            catch (Exception ex)
            {
                // The message combines the original error text, " : " and the rejected input, so
                // the user sees what failed to parse.
                throw new TypeConversionException(new MultiLanguageString(ex.Message + " : " + value));
            }
        }

        /// <summary>
        /// Convert from a single value to a display value. 
        /// </summary>
        /// <param name="context">Input context.</param>
        /// <param name="culture">Input culture info.</param>
        /// <param name="value">Input value.</param>
        /// <param name="destinationType">Input destination type.</param>
        /// <returns>Output value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Numbers are always formatted with the invariant culture, whatever culture is passed
            // in.
            var ci = CultureInfo.InvariantCulture;
            if (value is double)
            {
                var doubleValue = (double)value;
                // NaN becomes 0 for the numeric result and an empty string for the text, so an
                // unset value shows as a blank field.
                bool isNanNumber = double.IsNaN(doubleValue);
                if (isNanNumber)
                {
                    doubleValue = 0;
                }
                string stringValue = isNanNumber ? string.Empty : doubleValue.ToString(ci);

                // Only time-based modes are rescaled. In other modes the invariant number string
                // or the raw double is returned.
                if (m_XAxisModeHelper.IsTimeBasedMode(m_XAxisMode))
                {
                    TimeUnit timeUnit = m_AxisTimeUnit;
                    // Automatic is resolved from the axis range only when the range is finite.
                    // Otherwise Automatic is passed to the conversion and to GetTimeUnitString,
                    // which shows the millisecond suffix.
                    if (m_AxisTimeUnit == TimeUnit.Automatic)
                    {
                        if (!double.IsNaN(this.m_AxisRange) && !double.IsInfinity(this.m_AxisRange))
                        {
                            timeUnit = TimeUnitHelper.GetBestFitTimeUnit(this.m_AxisRange);
                        }
                    }

                    // Scales the stored nanoseconds into the display unit. A NaN input was already
                    // set to 0, so it yields 0 here.
                    doubleValue = TimeUnitHelper.ConvertFromNanoSeconds(doubleValue, timeUnit);
                    // Text with a unit is built only for string-like targets and non-NaN values. A
                    // double target gets the scaled number.
                    if (destinationType != typeof(double) && !isNanNumber)
                    {
                        stringValue = doubleValue.ToString(ci);
                        int intValue;
                        // A whole number gets ".0" so the display always shows a decimal part. For
                        // example, 5,000,000 ns in MilliSeconds gives "5", then "5.0", then "5.0 "
                        // plus the millisecond suffix. Text that int cannot parse, such as "2.5"
                        // or a value beyond the int range, is left as it is.
                        if (int.TryParse(stringValue, out intValue))
                        {
                            stringValue += ci.NumberFormat.NumberDecimalSeparator + "0";
                        }
                        stringValue += " " + GetTimeUnitString(timeUnit);
                    }
                }
                if (destinationType == typeof(double))
                {
                    return doubleValue;
                }
                return stringValue;
            }

            // Non-double values are handled entirely by the ValueTypeConverter base.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion

        #region private vars

        /// <summary>
        /// The resource-backed format used by TimeSpan.ParseExact in AbsoluteTime mode.
        /// </summary>
        private static readonly MultiLanguageString s_Format = new MultiLanguageString("CursorVerticalDifferenceTypeConverter_AbsoluteTimeFormat", typeof(CommonResource));

        private readonly XAxisMode m_XAxisMode;
        private readonly TimeUnit m_AxisTimeUnit;
        private readonly double m_AxisRange;
        private readonly _Helper.IXAxisModeHelper m_XAxisModeHelper;

        #endregion
    }

    /// <summary>
    /// Converter from TraceTime to MultiLanguageString - format for display
    /// </summary>
    internal class AxisValueTypeConverter : LTimeTypeConverter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisValueTypeConverter"/> class.
        /// </summary>
        /// <param name="sampleBaseTimeStamp">Sample base time stamp.</param>
        /// <param name="xAxisMode">Mode of the XAxis.</param>
        /// <param name="axisTimeUnit">Selected axis time unit.</param>
        /// <param name="axisRange">Gets the current range of this <see cref="XAxisX0properties"/>.</param>
        public AxisValueTypeConverter(ulong sampleBaseTimeStamp, XAxisMode xAxisMode, TimeUnit axisTimeUnit, double axisRange)
        {
            // The constructor sets no decimal input type, so the LTimeTypeConverter base is used
            // with its default construction.
            m_SampleBaseTimeStamp = sampleBaseTimeStamp;
            m_xAxisMode = xAxisMode;
            m_AxisTimeUnit = axisTimeUnit;
            m_AxisRange = axisRange;
        }

        #endregion

        #region TypeConverter member overrides

        /// <summary>
        /// Convert from a display value to a single value. 
        /// </summary>
        /// <param name="context">Input context.</param>
        /// <param name="culture">Input culture info.</param>
        /// <param name="value">Input value.</param>
        /// <returns>Output value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try
            {
                // Only string input can be the literal "NaN". That check is trimmed and
                // case-insensitive, and the exception it throws is replaced by the generic
                // invalid-format error in the catch below.
                var stringValue = value as string;
                if (stringValue != null)
                {
                    // Forbid to set input value is NaN.
                    if (stringValue.Trim().Equals(s_NaNString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        throw new TypeConversionException(new MultiLanguageString("TypeConverter_InvalidFormat", typeof(CommonResource)));
                    }
                }

                // Index and any unlisted mode behave as in AxisDifferenceValueTypeConverter and
                // accept a double or any decimal text.
                switch (m_xAxisMode)
                {
                    default:
                    case XAxisMode.Index:
                    {
                        if (value is double)
                        {
                            return value;
                        }

                        var converter = new DoubleTypeConverter(InputType.Decimal);
                        return converter.ConvertFrom(value);
                    }

                    case XAxisMode.AbsoluteTime:
                    {
                        // The culture's date format is used when a culture is given and the
                        // invariant format otherwise. The same pattern is built in ConvertTo, so
                        // displayed text parses back.
                        var dateTimeFormatInfo = DateTimeFormatInfo.InvariantInfo;
                        if (culture != null)
                        {
                            dateTimeFormatInfo = (DateTimeFormatInfo)culture.GetFormat(typeof(DateTimeFormatInfo));
                        }
                        // it is necessary to change the "ss" to "ss.fff" in LongTimePattern because it could be not defined in culture
                        string format = dateTimeFormatInfo.ShortDatePattern + " " + dateTimeFormatInfo.LongTimePattern.Replace("ss", "ss.fff");
                        // Parsing is exact against the built pattern, with surrounding and inner
                        // white space allowed. Text without the milliseconds part does not match.
                        var dateTime = DateTime.ParseExact((string)value, format, culture, DateTimeStyles.AllowWhiteSpaces);
                        var dateTimeUtc = dateTime.ToUniversalTime();
                        // The parsed local time is converted to UTC and measured from the Unix
                        // epoch, so the result is nanoseconds since that epoch.
                        var traceTime = dateTimeUtc.Subtract(TraceTime.UnixStartTimeUTC);
                        return TimeUnitHelper.ConvertToNanoSeconds(traceTime.TotalMilliseconds, TimeUnit.MilliSeconds);
                    }

                    case XAxisMode.Difference:
                    {
                        // Commas become points so a decimal comma parses under the invariant
                        // culture. A null or non-string value throws here and is reported as
                        // invalid format.
                        var input = (value as string).Replace(',', '.');  // Double.TryParse() will fail if decimal seperator of culture is not '.'
                        double output;
                        // A bare number has no unit, so the current axis unit suffix is appended
                        // directly without a space. Text that already holds a unit, or anything
                        // else that fails this parse, goes to the base parser unchanged.
                        if (Double.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out output))
                        {
                            var timeUnit = m_AxisTimeUnit;
                            if (m_AxisTimeUnit == TimeUnit.Automatic && !double.IsNaN(m_AxisRange) && !double.IsInfinity(m_AxisRange))
                            {
                                timeUnit = TimeUnitHelper.GetBestFitTimeUnit(m_AxisRange);    //when XAxisX0 = 0, AxisTimeUnit = Automatic
                            }
                            input += AxisDifferenceValueTypeConverter.GetTimeUnitString(timeUnit);
                        }

                        // The LTimeTypeConverter base parses the number-plus-unit text. Its result
                        // is then converted to a double by a decimal DoubleTypeConverter.
                        var convertedvalue = base.ConvertFrom(context, culture, input);
                        var converter = new DoubleTypeConverter(InputType.Decimal);
                        return converter.ConvertFrom(convertedvalue);
                    }
                }
            }
            catch (Exception)
            {
                // Every failure, including the NaN rejection, ends in the same localized
                // invalid-format error. The original message is dropped.
                throw new TypeConversionException(new MultiLanguageString("TypeConverter_InvalidFormat", typeof(CommonResource)));
            }
        }

        /// <summary>
        /// Convert from a single value to a display value. 
        /// </summary>
        /// <param name="context">Input context.</param>
        /// <param name="culture">Input culture info.</param>
        /// <param name="value">Input value.</param>
        /// <param name="destinationType">Input destination type.</param>
        /// <returns>Output value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var ci = CultureInfo.InvariantCulture;
            if (value is double)
            {
                var doubleValue = (double)value;
                bool isNanNumber = double.IsNaN(doubleValue);
                if (isNanNumber)
                {
                    doubleValue = 0;
                }
                string stringValue = isNanNumber ? string.Empty : doubleValue.ToString(ci);

                // Index mode uses neither branch, so it returns the invariant number string or the
                // unchanged double.
                if (m_xAxisMode == XAxisMode.AbsoluteTime)
                {
                    if (destinationType != typeof(double) && !isNanNumber)
                    {
                        // The nanosecond value is turned into a DateTime and shown in local time,
                        // matching the local-to-UTC step in ConvertFrom.
                        var dateTime = TraceTime.ConvertTraceTime(doubleValue).ToLocalTime();
                        var dateTimeFormat = DateTimeFormatInfo.InvariantInfo;
                        if (culture != null)
                        {
                            dateTimeFormat = (DateTimeFormatInfo)culture.GetFormat(typeof(DateTimeFormatInfo));
                        }
                        // "ss" is widened to "ss.fff" so milliseconds are displayed and survive a
                        // round trip through ConvertFrom.
                        stringValue = dateTime.ToString(dateTimeFormat.ShortDatePattern + " " + dateTimeFormat.LongTimePattern.Replace("ss", "ss.fff"), culture);
                    }
                }
                else if (m_xAxisMode == XAxisMode.Difference)
                {
                    // Difference mode formats exactly like
                    // AxisDifferenceValueTypeConverter.ConvertTo in a time-based mode, reusing its
                    // unit suffix.
                    var timeUnit = m_AxisTimeUnit;
                    if (m_AxisTimeUnit == TimeUnit.Automatic && !double.IsNaN(this.m_AxisRange) && !double.IsInfinity(this.m_AxisRange))
                    {
                        timeUnit = TimeUnitHelper.GetBestFitTimeUnit(this.m_AxisRange);    //when XAxisX0 = 0, AxisTimeUnit = Automatic
                    }

                    doubleValue = TimeUnitHelper.ConvertFromNanoSeconds(doubleValue, timeUnit);
                    if (destinationType != typeof(double) && !isNanNumber)
                    {
                        stringValue = doubleValue.ToString(ci);
                        int intValue;
                        if (int.TryParse(stringValue, out intValue))
                        {
                            stringValue += ci.NumberFormat.NumberDecimalSeparator + "0";
                        }
                        stringValue += " " + AxisDifferenceValueTypeConverter.GetTimeUnitString(timeUnit);
                    }
                }
                if (destinationType == typeof(double))
                {
                    return doubleValue;
                }
                return stringValue;
            }
            // Non-double values are handed to a new decimal ValueTypeConverter rather than to the
            // LTimeTypeConverter base.
            return new ValueTypeConverter(InputType.Decimal).ConvertTo(context, culture, value, destinationType);
        }

        #endregion

        #region private vars
        /// <summary>
        /// The invariant text of NaN, compared against trimmed user input in ConvertFrom.
        /// </summary>
        static readonly string s_NaNString = double.NaN.ToString(CultureInfo.InvariantCulture);

        private readonly XAxisMode m_xAxisMode;
        private readonly TimeUnit m_AxisTimeUnit;
        private readonly double m_AxisRange;
        #endregion

        #region private fields
        ulong m_SampleBaseTimeStamp;
        #endregion
    }
}
