using Siemens.Automation.Basics;
using Siemens.Automation.Basics.BaseSets;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Json;
using Siemens.Automation.Basics.PropertyGridHelper.EditorAttributes;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Interface;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.CommonServices.Library.Serialize;
using Siemens.Automation.CommonServices.ServiceAPI;
using Siemens.Automation.CommonServices.UMACManagement;
using Siemens.Automation.Diagnostics.Client;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.DomainServices.Online.Int.BL;
using Siemens.Automation.DomainServices.Online.Int.BL.DeviceAcess;
using Siemens.Automation.DomainServices.Online.Int.BL.TargetIdentification;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Feature;
using Siemens.Automation.ProjectManager.DLInterface.Base;
using Siemens.Automation.ProjectManager.Interface;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Framework;
using Siemens.Automation.Umac.BL;
using Siemens.TechTrace.Editor.Common.DisplayFormatter;
using Siemens.TechTrace.Editor.Common.DisplayFormatter.IECType;
using Siemens.TechTrace.Editor.Common.PEAdapterCall;
using Siemens.TechTrace.Editor.Common.ReleaseName;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using IDisplayFormatterFactory = Siemens.TechTrace.Editor.Common.DisplayFormatter.IDisplayFormatterFactory;
using CommonResource = Siemens.TechTrace.Editor.Common.CultureVariant.CommonResource;
using System.Text.RegularExpressions;
using Siemens.TechTrace.Editor.Interfaces;
using Siemens.TechTrace.Editor.Interfaces.Archiving;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using System.Collections;
using Siemens.TechTrace.Editor.Common.DataTypes;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// Shows any value as blank text. Because CanConvertFrom always returns false, the grid cannot
    /// turn edited text back into a value.
    /// </summary>
    class EmptyValueConverter : TypeConverter
    {
        /// <summary>
        ///     This StringConverter can't converter from anything, so always return false.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns>Always return false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        /// <summary>
        ///     This converter can convert to string, MultiLanguageString or ValueType.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns>Return true when the Dest type is string, MultiLanguageString or ValueType</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType.Equals(typeof(string))
                || destinationType.Equals(typeof(MultiLanguageString))
                || destinationType.Equals(typeof(ValueType)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///     Converts any value to an empty string or an empty MultiLanguageString.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The input value is ignored. Both text targets always get an empty string, wrapped in
            // a MultiLanguageString when that type is asked for.
            if (destinationType == typeof(string)
                || destinationType == typeof(MultiLanguageString))
            {
                string converted = string.Empty;
                if (destinationType == typeof(MultiLanguageString))
                {
                    return new MultiLanguageString(converted);
                }
                return converted;
            }
            else
            {
                // ValueType passes CanConvertTo but is not handled here, so it goes to the base
                // converter.
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }

    /// <summary>
    /// Converts between a signal's numeric value, held as a double, and its display text. The
    /// display format, data type and date/time kind decide how the text is parsed and formatted.
    /// </summary>
    public class SignalDisplayFormatTypeConverter : TypeConverter
    {
        /// <summary>
        /// Every public constructor chains here, so the formatter factory is always set before any
        /// conversion.
        /// </summary>
        private SignalDisplayFormatTypeConverter()
        {
            m_DisplayFormatterFactory = DisplayFormatterFactory.Instance;
        }

        public SignalDisplayFormatTypeConverter(ISignal signal) : this()
        {
            if (signal != null)
            {
                DisplayFormat = signal.DisplayFormat;
                DataType = signal.DataTypeCode;
                // A signal without a DateTimeTypeCode property, or with a null value for it, is
                // treated as NONE and takes the plain numeric path.
                DateTimeTypeCode = (DateTimeSignalTypeCode)(((IPropertyContainer)signal)[DateTimePropertyAdapterNames.DateTimeTypeCode]?.PropertyValue ?? DateTimeSignalTypeCode.NONE);
            }
        }

        public SignalDisplayFormatTypeConverter(TraceDisplayFormat displayFormat, TraceConfigurationSignalTypeCode dataType,
            DateTimeSignalTypeCode dateTimeTypeCode = DateTimeSignalTypeCode.NONE) : this()
        {
            DisplayFormat = displayFormat;
            DataType = dataType;
            DateTimeTypeCode = dateTimeTypeCode;
        }

        protected TraceDisplayFormat DisplayFormat { get; set; }
        protected TraceConfigurationSignalTypeCode DataType { get; set; }
        private DateTimeSignalTypeCode DateTimeTypeCode { get; }

        /// <summary>
        /// This SignalDisplayFormatTypeConverter can only convert from/ to numeric type.
        /// </summary>
        /// <param name="context">Service job context</param>
        /// <param name="sourceType">Source type</param>
        /// <returns>True: when converting from a string or a MultiLanguageString, and the signal data type is not unknown.
        /// False: any other</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            ExceptionHelper.ThrowIfNull(sourceType, "sourceType");

            // With no known data type, neither direction is offered, so the grid keeps the value
            // read-only.
            if (DataType == TraceConfigurationSignalTypeCode.NONE)
            {
                return false;
            }

            if (sourceType == typeof(string) || sourceType == typeof(MultiLanguageString))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This SignalDisplayFormatTypeConverter can only convert from/ to numeric type.
        /// </summary>
        /// <param name="context">Service job context</param>
        /// <param name="destinationType">Destination type</param>
        /// <returns>True: when converting to a string or a MultiLanguageString, and the signal data type is not unknown.
        /// False: any other</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            ExceptionHelper.ThrowIfNull(destinationType, "destinationType");

            // Mirrors CanConvertFrom: an unknown data type offers no text form at all.
            if (DataType == TraceConfigurationSignalTypeCode.NONE)
            {
                return false;
            }

            if (destinationType == typeof(string) || destinationType == typeof(MultiLanguageString))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Convert value typed string or MultiLanguageString to value typed double
        /// </summary>
        /// <param name="context">Service job context</param>
        /// <param name="culture">Culture information</param>
        /// <param name="value">Value</param>
        /// <returns>Converted value</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Null is rejected with the same localized invalid-format error as unparsable text.
            if (value == null)
            {
                throw new TypeConversionException(
                    new MultiLanguageString(nameof(CommonResource.TypeConverter_InvalidFormat), typeof(CommonResource)));
            }

            Type type = value.GetType();
            if (type == typeof(string) || type == typeof(MultiLanguageString))
            {
                string strValue;
                if (type == typeof(MultiLanguageString))
                {
                    strValue = value.ToString();
                }
                else
                {
                    strValue = (string)value;
                }

                // An empty entry means zero for every data type and date/time kind, before any
                // parser runs.
                if (strValue.Equals(string.Empty))
                {
                    return 0.0;
                }

                // Try to parse as Float or Hex format.
                if (DateTimeTypeCode == DateTimeSignalTypeCode.NONE)
                {
                    double doubleResult;
                    // Only REAL and LREAL accept decimal fractions. Other types must parse as a
                    // whole long first, for example "42" becomes 42.0, while "4.2" falls through
                    // to the radix parsers.
                    if (DataType == TraceConfigurationSignalTypeCode.LREAL
                        || DataType == TraceConfigurationSignalTypeCode.REAL)
                    {
                        if (TryParseDouble(strValue, culture, out doubleResult))
                        {
                            return doubleResult;
                        }
                    }
                    else
                    {
                        // No culture is passed here, so integers are read with the current thread
                        // culture, not the culture argument.
                        if (long.TryParse(strValue, out long longResult))
                        {
                            return (double)longResult;
                        }
                    }

                    // Hex, then binary, then octal is tried. The first parser that accepts the
                    // text wins, so text valid in more than one radix gets the earliest one.
                    ParserBase parser = new HexParser();
                    if (parser.TryParse(strValue, out doubleResult))
                    {
                        return doubleResult;
                    }

                    parser = new BinParser();
                    if (parser.TryParse(strValue, out doubleResult))
                    {
                        return doubleResult;
                    }

                    parser = new OctParser();
                    if (parser.TryParse(strValue, out doubleResult))
                    {
                        return doubleResult;
                    }
                }
                // Try to parse as DateTime format.
                else
                {
                    double result;
                    // Each date/time kind accepts only its own text form. If that fails, the text
                    // may still be a plain number in the signal's raw units.
                    switch (DateTimeTypeCode)
                    {
                        case DateTimeSignalTypeCode.TIME:
                            if (Time.TryParse(strValue, out int timeValue))
                            {
                                return Convert.ToDouble(timeValue);
                            }
                            break;
                        case DateTimeSignalTypeCode.LTIME:
                            // LTIME parsing also receives the display format, unlike the other
                            // date/time kinds.
                            if (DataTypes.LTime.TryParse(strValue, out long ltimeValue, DisplayFormat))
                            {
                                return Convert.ToDouble(ltimeValue);
                            }
                            break;
                        case DateTimeSignalTypeCode.TOD:
                            if (TimeOfDay.TryParse(strValue, out uint todValue))
                            {
                                return Convert.ToDouble(todValue);
                            }
                            break;
                        case DateTimeSignalTypeCode.LTOD:
                            if (DataTypes.LTOD.TryParse(strValue, out ulong ltodValue))
                            {
                                return Convert.ToDouble(ltodValue);
                            }
                            break;
                        case DateTimeSignalTypeCode.DATE:
                            if (DataTypes.Date.TryParse(strValue, out ushort dateValue))
                            {
                                return Convert.ToDouble(dateValue);
                            }
                            break;
                        case DateTimeSignalTypeCode.DT:
                            if (DataTypes.LDT.TryParse(strValue, out ulong dtValue))
                            {
                                return Convert.ToDouble(dtValue);
                            }
                            break;
                    }

                    // For date/time kinds, a plain decimal number is the last fallback. Text
                    // reading "NaN" throws here instead of falling through.
                    if (TryParseDouble(strValue, culture, out result))
                    {
                        return result;
                    }
                }

                // Reached when every parser for the current data type and date/time kind has
                // rejected the text.
                throw new TypeConversionException(
                        new MultiLanguageString(nameof(CommonResource.TypeConverter_InvalidFormat), typeof(CommonResource)));
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Convert value typed double to value typed string or MultiLanguageString
        /// </summary>
        /// <param name="context">Service job context</param>
        /// <param name="culture">Culture information</param>
        /// <param name="value">Value</param>
        /// <param name="destinationType">Destination type</param>
        /// <returns>Converted value</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a boxed double can be formatted, so integer or null values raise the
            // invalid-format error.
            if (value == null || !(value is double))
            {
                throw new TypeConversionException(
                    new MultiLanguageString(nameof(CommonResource.TypeConverter_InvalidFormat), typeof(CommonResource)));
            }

            if (destinationType == typeof(string)
                || ((destinationType == typeof(MultiLanguageString)) && value is double))
            {
                double doubleValue = (double)value;
                string strValue;
                if (double.IsNaN(doubleValue))
                {
                    // NaN does not go through the display formatter, so it always shows as the
                    // invariant "NaN" whatever the display format.
                    strValue = doubleValue.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    // The context must be a PETypeDescriptorContext or null. With a null context
                    // no adapter is found and the range check below is skipped.
                    var currentAdapter = ((PETypeDescriptorContext)context)?.PropertyAdapter;
                    if (currentAdapter?.PropertyName == SignalPropertyAdapterNames.MaxVisibleY ||
                        currentAdapter?.PropertyName == SignalPropertyAdapterNames.MinVisibleY)
                    {
                        // For ULINT visible-range limits, a double outside the long range is shown
                        // as "NaN" instead of being formatted. For example, 2^64 is above
                        // long.MaxValue, so Convert.ToInt64 overflows.
                        if (DataType == TraceConfigurationSignalTypeCode.ULINT)
                        {
                            try
                            {
                                Convert.ToInt64(doubleValue);
                            }
                            catch (OverflowException)
                            {
                                return destinationType == typeof(MultiLanguageString) ? (object)new MultiLanguageString(s_NaNString) : s_NaNString;
                            }

                        }
                    }

                    // All other values are formatted by the formatter that matches the display
                    // format, data type and date/time kind.
                    strValue = m_DisplayFormatterFactory.GetDisplayFormatter(this.DisplayFormat, this.DataType, this.DateTimeTypeCode).Format(doubleValue);
                }

                if (destinationType == typeof(MultiLanguageString))
                {
                    return new MultiLanguageString(strValue);
                }

                return strValue;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Gets a string that indicate Not a Number
        /// </summary>
        private static readonly string s_NaNString =
           double.NaN.ToString(CultureInfo.InvariantCulture);

        private readonly IDisplayFormatterFactory m_DisplayFormatterFactory;

        /// <summary>
        /// Parse value typed string to double
        /// </summary>
        /// <param name="value">String type paramter need to be parsed</param>
        /// <param name="culture">Culture information</param>
        /// <param name="result">Parsed result value double type</param>
        /// <returns>True: parse success, False: parse failed</returns>
        private bool TryParseDouble(string value, CultureInfo culture, out double result)
        {
            // The NaN text is refused with an error and not parsed. That way "NaN" typed into a
            // REAL field never becomes a stored NaN.
            if (value.Trim().Equals(s_NaNString, StringComparison.InvariantCultureIgnoreCase))
            {
                throw new TypeConversionException(
                    new MultiLanguageString(nameof(CommonResource.TypeConverter_InvalidFormat), typeof(CommonResource)));
            }

            // Both comma and dot are mapped to the culture's decimal separator, so "1,5" and "1.5"
            // both read as 1.5. Text that uses one as a group separator, such as "1,000.5", ends
            // up with two decimal separators and fails.
            value = value.Replace(BusinessLogicHelper.s_CommaSeparatorString, culture.NumberFormat.NumberDecimalSeparator);
            value = value.Replace(BusinessLogicHelper.s_DotSeparatorString, culture.NumberFormat.NumberDecimalSeparator);
            return double.TryParse(value, NumberStyles.Float, culture, out result);
        }
    }


    /// <summary>
    /// Type converter for LTIME.
    /// </summary>
    public class LTimeTypeConverter : TypeConverter
    {
        /// <summary>
        /// Ltime pattern: LT#[Sign][1Days][1Hours][1Minutes][1Seconds][1MilliSeconds]
        /// </summary>
        private const string LTimePattern = @"^LT#(?<sign>[-|\+])?((?<days>\d+)D)?((?<hours>\d+)H)?((?<minutes>\d+)M)?((?<seconds>\d+)S)?((?<ms>\d+)MS)?((?<us>\d+)US)?((?<ns>\d+)NS)?$";

        /// <summary>
        /// Regular expression to get to days, hours, minutes, Sec and MilliSec from input LTime
        /// </summary>
        private static Regex RegExp = new Regex(LTimePattern, RegexOptions.Compiled | RegexOptions.ExplicitCapture);

        /// <summary>
        /// Nanoseconds per unit. LTIME values are held as nanoseconds in a long, so for example 1
        /// day = 86,400 × 10^9.
        /// </summary>
        private const long NsInNs = 1;
        private const long NsInUs = 1000;
        private const long NsInMs = 1000000;
        private const long NsInSec = 1000000000;
        private const long NsInMinute = 60000000000;
        private const long NsInHour = 3600000000000;
        private const long NsInDay = 86400000000000;

        /// <summary>
        /// Units for the fallback form "&lt;number&gt;&lt;unit&gt;". Entries are tried in this
        /// order and the first unit found in the text wins, so the order decides which unit is
        /// picked when one unit text appears inside another. "us" is listed as an extra spelling
        /// for microseconds.
        /// </summary>
        private static readonly Tuple<string, long>[] m_TimeUnitsData =
            new Tuple<string, long>[]
            {
                new Tuple<string, long>(TimeUnitHelper.ShortTimeUnitNanoSeconds, NsInNs),
                new Tuple<string, long>(TimeUnitHelper.ShortTimeUnitMicroSeconds, NsInUs),
                new Tuple<string, long>("us", NsInUs),
                new Tuple<string, long>(TimeUnitHelper.ShortTimeUnitMilliSeconds, NsInMs),
                new Tuple<string, long>(TimeUnitHelper.ShortTimeUnitSeconds, NsInSec),
                new Tuple<string, long>(TimeUnitHelper.ShortTimeUnitMinutes, NsInMinute),
                new Tuple<string, long>(TimeUnitHelper.ShortTimeUnitHours, NsInHour),
                new Tuple<string, long>(TimeUnitHelper.ShortTimeUnitDays, NsInDay)
            };

        /// <summary>
        /// Determines whether this TypeConverter can convert an object in the specified source type to the
        ///     native type of the converter.
        /// </summary>
        /// <param name="context">
        /// An ITypeDescriptorContext that provides a format context.
        /// You can use this object to get additional information about the environment
        ///     from which this converter is being invoked.
        /// This may be null or Parameter initialize null Reference, you should check for this.
        /// You can also use this object to get and set extra information about the environment this converter is being invoked
        ///     from.
        /// This object can be queried for a IList of the available objects for the stdvalues.
        /// </param>
        /// <param name="sourceType">
        /// ParameterName: sourceType.
        /// Type: System:Type.
        /// A Type that represents the type you wish to convert from.
        /// </param>
        /// <returns>
        /// true if this converter can convert from the provided type, false if it cannot.
        /// TypeName: Boolean.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == null)
            {
                throw new ArgumentNullException(nameof(sourceType));
            }

            if (sourceType == typeof(string) || sourceType == typeof(MultiLanguageString))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Determines whether this TypeConverter can convert the object to the specified
        /// type, using the specified context.
        /// </summary>
        /// <param name="context">
        /// An ITypeDescriptorContext that provides a format context.
        /// You can use this object to get additional information about the environment
        ///     from which this converter is being invoked.
        /// This may be null or Parameter initialize null Reference, you should check for this.
        /// You can also use this object to get and set extra information about the environment this converter is being invoked
        ///     from.
        /// This object can be queried for a IList of the available objects for the stdvalues.
        /// </param>
        /// <param name="destinationType">
        /// ParameterName: destinationType.
        /// Type: System:Type.
        /// A Type that represents the type you wish to convert to.
        /// </param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// TypeName: Boolean.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException(nameof(destinationType));
            }

            // long is the native value, counted in nanoseconds; the text forms use the "LT#"
            // notation.
            if (destinationType == typeof(long) || destinationType == typeof(string) || destinationType == typeof(MultiLanguageString))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given object to the converter's native type.
        /// A string or MultiLanguageString is parsed into an LTIME value in nanoseconds.
        /// This function is called by the PropertyGrid control
        ///     when converting values to be displayed on the grid.
        /// </summary>
        /// <param name="context">
        /// An ITypeDescriptorContext that provides a format context.
        /// You can use this object to get additional information about the environment
        ///     from which this converter is being invoked.
        /// This may be null or Parameter initialize null Reference, you should check for this.
        /// You can also use this object to get and set extra information about the environment this converter is being invoked
        ///     from.
        /// This object can be queried for a IList of the available objects for the stdvalues.
        /// </param>
        /// <param name="culture">
        /// ParameterName: culture.
        /// Type: System:Globalization.CultureInfo.
        /// Optional parameter already initialize null Reference with ctorextra.
        /// </param>
        /// <param name="value">
        /// ParameterName: value.
        /// Type: System:Object.
        /// The Object to convert.
        /// </param>
        /// <returns>
        /// The converted object.
        /// TypeName: Object.
        /// </returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                throw new TypeConversionException(
                    new MultiLanguageString(nameof(CommonResource.TypeConverter_InvalidFormat), typeof(CommonResource)));
            }

            Type type = value.GetType();
            if (type == typeof(string))
            {
                return GetOffsetLong((string)value, culture);
            }

            if (type == typeof(MultiLanguageString))
            {
                // A MultiLanguageString is turned into text in the given culture before parsing.
                return GetOffsetLong(((MultiLanguageString)value).ToString(culture), culture);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given value object to the specified type.
        /// A long value is returned as is or formatted as an LTIME string ("LT#...").
        /// </summary>
        /// <param name="context">
        /// An ITypeDescriptorContext that provides a format context.
        /// You can use this object to get additional information about the environment
        ///     from which this converter is being invoked.
        /// This may be null or Parameter initialize null Reference, you should check for this.
        /// You can also use this object to get and set extra information about the environment this converter is being invoked
        ///     from.
        /// This object can be queried for a IList of the available objects for the stdvalues.
        /// </param>
        /// <param name="culture">
        /// ParameterName: culture.
        /// Type: System:Globalization.CultureInfo.
        /// Optional parameter already initialize null Reference with ctorextra.
        /// </param>
        /// <param name="value">
        /// ParameterName: value.
        /// Type: System:Object.
        /// The Object to convert.
        /// </param>
        /// <param name="destinationType">
        /// ParameterName: destinationType.
        /// Type: System:Type.
        /// The Type to convert the value parameter to.
        /// </param>
        /// <returns>
        /// The converted object.
        /// TypeName: Object.
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only long values are converted here; any other value type goes to the base
            // converter.
            if (value is long)
            {
                if (destinationType == typeof(long))
                {
                    return value;
                }

                if (destinationType == typeof(string)
                    || destinationType == typeof(MultiLanguageString))
                {
                    // The "LT#" prefix is added here and not in GetTimeString, so other callers of
                    // GetTimeString get only the unit part.
                    string strValue = "LT#" + GetTimeString((long)value);

                    if (destinationType == typeof(MultiLanguageString))
                    {
                        return new MultiLanguageString(strValue);
                    }

                    return strValue;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Gets time string from signal value.
        /// </summary>
        /// <param name="val">Signal value.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>Time string.</returns>
        public static string GetTimeString(long val, string separator = "")
        {
            // Builds the unit part of an LTIME text from nanoseconds, listing only non-zero units
            // from days down to nanoseconds. For example, 1,500,000,123 becomes "1s500ms123ns",
            // and 0 becomes "0ns".
            bool isNegative = false;
            bool isMinimumResolution = true;
            // Dividing by 100 gives TimeSpan ticks, so days down to milliseconds come from
            // TimeSpan. The sub-millisecond rest is worked out from val further down.
            long newVal = val / 100; // remove nanoseconds from requested value
            // Both values are made positive so every unit part is non-negative. The sign is
            // written once, at the front of the text.
            if (val < 0)
            {
                isNegative = true;
                newVal = -newVal;
                val = -val;
            }

            TimeSpan timeInterval = new TimeSpan(newVal);
            String timeString = isNegative ? "-" : "";

            if (timeInterval.Days > 0)
            {
                timeString += string.Format("{0}d", timeInterval.Days);
                isMinimumResolution = false;
            }

            // Consider whether need to append separator. Only yet and not start with minus.
            if (timeInterval.Hours > 0)
            {
                // No separator is placed before the first unit, even when the text so far holds
                // only the minus sign.
                string currentSeparator = (string.IsNullOrWhiteSpace(timeString) || (timeString.Equals("-"))) ? "" : separator;
                timeString += currentSeparator + string.Format("{0}h", timeInterval.Hours);
                isMinimumResolution = false;
            }

            if (timeInterval.Minutes > 0)
            {
                string currentSeparator = (string.IsNullOrWhiteSpace(timeString) || (timeString.Equals("-"))) ? "" : separator;
                timeString += currentSeparator + string.Format("{0}m", timeInterval.Minutes);
                isMinimumResolution = false;
            }

            if (timeInterval.Seconds > 0)
            {
                string currentSeparator = (string.IsNullOrWhiteSpace(timeString) || (timeString.Equals("-"))) ? "" : separator;
                timeString += currentSeparator + string.Format("{0}s", timeInterval.Seconds);
                isMinimumResolution = false;
            }

            if (timeInterval.Milliseconds > 0)
            {
                string currentSeparator = (string.IsNullOrWhiteSpace(timeString) || (timeString.Equals("-"))) ? "" : separator;
                timeString += currentSeparator + string.Format("{0}ms", timeInterval.Milliseconds);
                isMinimumResolution = false;
            }

            // Nanoseconds left below the milliseconds already shown. In the example above, this is
            // 1,500,000,123 − 1,500,000,000 = 123.
            long nanoseconds = val - new TimeSpan(timeInterval.Days, timeInterval.Hours, timeInterval.Minutes, timeInterval.Seconds, timeInterval.Milliseconds).Ticks * 100;
            long us = nanoseconds / NsInUs;
            if (us > 0)
            {
                string currentSeparator = (string.IsNullOrWhiteSpace(timeString) || (timeString.Equals("-"))) ? "" : separator; // remove separator at begin
                timeString += currentSeparator + string.Format("{0}us", us);
                isMinimumResolution = false;
            }

            nanoseconds -= us * NsInUs;

            // isMinimumResolution is still true only when every larger unit was zero. This forces
            // "0ns", so the result is never empty or only "-".
            if ((nanoseconds > 0) || isMinimumResolution)
            {
                string currentSeparator = (string.IsNullOrWhiteSpace(timeString) || (timeString.Equals("-"))) ? "" : separator; // remove separator at begin
                timeString += currentSeparator + string.Format("{0}ns", nanoseconds);
            }

            return timeString;
        }


        /// <summary>
        /// Get the offset long value from the string.
        /// </summary>
        /// <param name="offset">The offset string.v</param>
        /// <param name="culture">Convert culture type.</param>
        /// <returns>Offset long value</returns>
        public static long GetOffsetLong(string offset, CultureInfo culture)
        {
            // Parses an LTIME text into nanoseconds. Two forms are accepted: the full "LT#..."
            // notation, or a single number with one unit. A bare number with no unit is read as
            // milliseconds.
            if (culture == null)
            {
                culture = CultureInfo.InvariantCulture;
            }

            // The text is trimmed and upper-cased first, so "lt#1d2h" matches too. Each unit may
            // appear at most once, and only in order from days down to nanoseconds.
            Match match = RegExp.Match(offset.Trim().ToUpper(culture));
            if (match.Success)
            {
                try
                {
                    // checked arithmetic turns any unit that overflows a long into the
                    // invalid-format error. For example, "LT#1D2H" = 86,400×10^9 + 2×3,600×10^9 =
                    // 93,600,000,000,000.
                    long days = match.Groups["days"].Success ? checked(long.Parse(match.Groups["days"].Value) * NsInDay) : 0;
                    long hours = match.Groups["hours"].Success ? checked(long.Parse(match.Groups["hours"].Value) * NsInHour) : 0;
                    long minutes = match.Groups["minutes"].Success ? checked(long.Parse(match.Groups["minutes"].Value) * NsInMinute) : 0;
                    long seconds = match.Groups["seconds"].Success ? checked(long.Parse(match.Groups["seconds"].Value) * NsInSec) : 0;
                    long milliseconds = match.Groups["ms"].Success ? checked(long.Parse(match.Groups["ms"].Value) * NsInMs) : 0;
                    long microseconds = match.Groups["us"].Success ? checked(long.Parse(match.Groups["us"].Value) * NsInUs) : 0;
                    long nanoseconds = match.Groups["ns"].Success ? long.Parse(match.Groups["ns"].Value) : 0;

                    long val = checked(days + hours + minutes + seconds + milliseconds + microseconds + nanoseconds);
                    if (match.Groups["sign"].Success)
                    {
                        if (match.Groups["sign"].Value == "-")
                        {
                            // Negating under checked keeps overflow inside the same catch block.
                            val = checked(val * -1);
                        }
                    }

                    return val;
                }
                catch (OverflowException)
                {
                    throw new TypeConversionException(
                        new MultiLanguageString(nameof(CommonResource.TypeConverter_InvalidFormat), typeof(CommonResource)));
                }
            }

            // The fallback forms ignore the caller's culture: a comma is turned into a dot and the
            // number is read in the invariant culture. For example, "2,5ms" becomes 2,500,000.
            culture = CultureInfo.InvariantCulture;
            offset = offset.Replace(',', '.');
            foreach (Tuple<string, long> unitData in m_TimeUnitsData)
            {
                var indexofUnit = offset.IndexOf(unitData.Item1);
                if (indexofUnit != -1)
                {
                    if (double.TryParse(offset.Substring(0, indexofUnit), NumberStyles.Float, culture, out double result))
                    {
                        long oneUnitInNs = unitData.Item2;
                        // Fractions are kept through the double multiply and then cut toward zero
                        // by the cast. For example, "1.5us" becomes 1500.
                        return (long)(result * oneUnitInNs);
                    }
                    else
                    {
                        throw new TypeConversionException(
                            new MultiLanguageString(nameof(CommonResource.TypeConverter_InvalidFormat), typeof(CommonResource)));
                    }
                }
            }

            // A number with no unit is taken as milliseconds. For example, "2.5" becomes 2,500,000
            // ns.
            if (double.TryParse(offset, NumberStyles.Float, culture, out double resultParsable))
            {
                long oneUnitInMs = NsInMs;
                return (long)(resultParsable * oneUnitInMs);
            }

            // An empty text gives zero, but only after all earlier checks have failed to match it.
            if (offset == string.Empty)
            {
                return 0;
            }

            throw new TypeConversionException(
                 new MultiLanguageString(nameof(CommonResource.TypeConverter_InvalidFormat), typeof(CommonResource)));
        }
    }

    /// <summary>
    /// The type converter to convert the string value to double value.
    /// </summary>
    public class DoubleTypeConverter : TypeConverter, INumericFormatServiceProvider
    {
        /// <summary>
        /// Initializes the type converter
        /// </summary>
        /// <param name="inputType">The input type. IEC standard input or Display language input.</param>
        /// <param name="decimalPlaces">The Decimal places.</param>
        public DoubleTypeConverter(InputType inputType, int decimalPlaces = 15)
        {
            // decimalPlaces is only stored and exposed through DecimalPlaces; the conversions in
            // this class do not use it.
            m_InputType = inputType;
            m_DecimalPlaces = decimalPlaces;
        }

        /// <summary>
        /// Determines whether this TypeConverter can convert an object in the specified source type to the
        ///     native type of the converter.
        /// </summary>
        /// <param name="context">
        /// An ITypeDescriptorContext that provides a format context.
        /// You can use this object to get additional information about the environment
        ///     from which this converter is being invoked.
        /// This may be null or Parameter initialize null Reference, you should check for this.
        /// You can also use this object to get and set extra information about the environment this converter is being invoked
        ///     from.
        /// This object can be queried for a IList of the available objects for the stdvalues.
        /// </param>
        /// <param name="sourceType">
        /// ParameterName: sourceType.
        /// Type: System:Type.
        /// A Type that represents the type you wish to convert from.
        /// </param>
        /// <returns>
        /// true if this converter can convert from the provided type, false if it cannot.
        /// TypeName: Boolean.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == null)
            {
                throw new ArgumentNullException(nameof(sourceType));
            }

            if (sourceType.Equals(typeof(string)) || sourceType.Equals(typeof(MultiLanguageString)))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Determines whether this TypeConverter can convert the object to the specified
        /// type, using the specified context.
        /// </summary>
        /// <param name="context">
        /// An ITypeDescriptorContext that provides a format context.
        /// You can use this object to get additional information about the environment
        ///     from which this converter is being invoked.
        /// This may be null or Parameter initialize null Reference, you should check for this.
        /// You can also use this object to get and set extra information about the environment this converter is being invoked
        ///     from.
        /// This object can be queried for a IList of the available objects for the stdvalues.
        /// </param>
        /// <param name="destinationType">
        /// ParameterName: destinationType.
        /// Type: System:Type.
        /// A Type that represents the type you wish to convert to.
        /// </param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// TypeName: Boolean.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException(nameof(destinationType));
            }

            if (destinationType.Equals(typeof(double)) || destinationType.Equals(typeof(string))
                || destinationType.Equals(typeof(MultiLanguageString)))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given object to the converter's native type.
        /// The value is parsed as a double, either in the UI language format or in the IEC standard format.
        /// This function is called by the PropertyGrid control
        ///     when converting values to be displayed on the grid.
        /// </summary>
        /// <param name="context">
        /// An ITypeDescriptorContext that provides a format context.
        /// You can use this object to get additional information about the environment
        ///     from which this converter is being invoked.
        /// This may be null or Parameter initialize null Reference, you should check for this.
        /// You can also use this object to get and set extra information about the environment this converter is being invoked
        ///     from.
        /// This object can be queried for a IList of the available objects for the stdvalues.
        /// </param>
        /// <param name="culture">
        /// ParameterName: culture.
        /// Type: System:Globalization.CultureInfo.
        /// Optional parameter already initialize null Reference with ctorextra.
        /// </param>
        /// <param name="value">
        /// ParameterName: value.
        /// Type: System:Object.
        /// The Object to convert.
        /// </param>
        /// <returns>
        /// The converted object.
        /// TypeName: Object.
        /// </returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The input mode decides the culture. IEC standard input always uses the invariant
            // culture, whatever the caller passes in.
            bool invalid = false;
            object result;
            if (m_InputType == InputType.UILanguageInput)
            {
                result = ConvertToUILanguageInput(culture, value, ref invalid);
            }
            else
            {
                culture = CultureInfo.InvariantCulture;
                result = ConvertToIECStandardInput(culture, value, ref invalid);
            }
            if (invalid)
            {
                // The error message contains the raw text as the user entered it.
                throw new TypeConversionException((new MultiLanguageString("Syntax Error in the Value "+ value.ToString())));
            }
            
            return result;
        }

        /// <summary>
        /// Converts the given value object to the specified type.
        /// A double is returned as is or formatted as a string or MultiLanguageString.
        /// </summary>
        /// <param name="context">
        /// An ITypeDescriptorContext that provides a format context.
        /// You can use this object to get additional information about the environment
        ///     from which this converter is being invoked.
        /// This may be null or Parameter initialize null Reference, you should check for this.
        /// You can also use this object to get and set extra information about the environment this converter is being invoked
        ///     from.
        /// This object can be queried for a IList of the available objects for the stdvalues.
        /// </param>
        /// <param name="culture">
        /// ParameterName: culture.
        /// Type: System:Globalization.CultureInfo.
        /// Optional parameter already initialize null Reference with ctorextra.
        /// </param>
        /// <param name="value">
        /// ParameterName: value.
        /// Type: System:Object.
        /// The Object to convert.
        /// </param>
        /// <param name="destinationType">
        /// ParameterName: destinationType.
        /// Type: System:Type.
        /// The Type to convert the value parameter to.
        /// </param>
        /// <returns>
        /// The converted object.
        /// TypeName: Object.
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value != null)
            {
                if (destinationType == typeof(double))
                {
                    if (value is double)
                    {
                        return value;
                    }
                }
                else if ((destinationType == typeof(string) && value is double)
                    || (destinationType == typeof(MultiLanguageString) && value.GetType().IsPrimitive))
                {
                    string result;

                    double doubleValue = Convert.ToDouble(value);
                    // Output follows the input mode, so text produced here parses back under the
                    // same mode.
                    result = doubleValue.ToString(m_InputType == InputType.IECStandardInput ? CultureInfo.InvariantCulture : culture);

                    if (destinationType == typeof(MultiLanguageString))
                    {
                        return new MultiLanguageString(result);
                    }

                    return result;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        /// <summary>
        /// Underscores and spaces are removed as digit grouping, for example "1_000 5" becomes
        /// "10005". Then either ',' or '.' is mapped to the culture's decimal separator.
        /// </summary>
        private double ConvertToUILanguageInput(CultureInfo culture, object value, ref bool invalid)
        {
            string stringValue = value.ToString();
            double doubleValue = 0;
            stringValue = Regex.Replace(stringValue, @"[_ ]", string.Empty);

            // convert based on the UI Language Decimal Separator
            char uiLangDecimalSeparator = culture.NumberFormat.NumberDecimalSeparator.ToCharArray()[0];
            if ('.' == uiLangDecimalSeparator)
            {
                stringValue = stringValue.Replace(',', '.');
            }
            else
            {
                stringValue = stringValue.Replace('.', ',');
            }
           
            int countDecimalPoint = stringValue.Split('.').Length - 1;

            int countDecimalComma = stringValue.Split(',').Length - 1;

            // After mapping, more than one separator means the text is invalid. For example,
            // "1.000,5" becomes two separators of the same kind and is rejected before parsing.
            if (countDecimalPoint > 1 || countDecimalComma > 1)
            {
                invalid = true;
            }

            if (!invalid)
            {
                invalid = !double.TryParse(stringValue, NumberStyles.Float, culture, out doubleValue);
            }

            return doubleValue;
        }

        /// <summary>
        /// Same rules as UI input, but '.' is always the decimal mark. For example, "3,25" is read
        /// as 3.25.
        /// </summary>
        private double ConvertToIECStandardInput(CultureInfo culture, object value, ref bool invalid)
        {
            string stringValue = value.ToString();
            double doubleValue = 0;
            stringValue = Regex.Replace(stringValue, @"[_ ]", string.Empty);

            // IEC standard decimal separator is '.' (a comma ',' in the string value is replaced with '.')
            stringValue = stringValue.Replace(',', '.');
            if (stringValue.Split('.').Length - 1 > 1)
            {
                invalid = true;
            }

            if(!invalid)
            {
                invalid = !double.TryParse(stringValue, NumberStyles.Float, culture, out doubleValue);
            }

            return doubleValue;
        }
        public InputType InputType
        {
            get
            {
                return m_InputType;
            }
        }

        public int DecimalPlaces
        {
            get
            {
                return m_DecimalPlaces;
            }
        }

        private InputType m_InputType;
        private int m_DecimalPlaces = 15;
    }
}
