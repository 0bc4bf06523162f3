/*
 * Turns a display format and a signal type code into a new IDisplayFormatter. GetDisplayFormatter
 * sends Default through Utils.GetDefaultDisplayFormat and then uses the same switch that explicit
 * formats use. Named-value signals go to NamedValueFormatter, which asks this factory again for
 * the formatter of the numeric part. Every call creates a new formatter, so the callers own them.
 */
using System.Collections.Generic;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    /// <summary>
    ///     this is a factory for <see cref="IDisplayFormatter" />
    /// </summary>
    internal class DisplayFormatterFactory : IDisplayFormatterFactory
    {
        /// <summary>
        /// Holds the single shared factory once Instance has been read the first time.
        /// </summary>
        private static IDisplayFormatterFactory s_Instance;

        /// <summary>
        /// The factory is created on first access and the same object is returned after that.
        /// </summary>
        public static IDisplayFormatterFactory Instance => s_Instance ?? (s_Instance = new DisplayFormatterFactory());

        private DisplayFormatterFactory()
        {
        }

        /// <summary>
        /// dateTimeTypeCode is used by two things: the choice of default format, and
        /// LTimeFormatter's scaling. For every other format it is passed along unused.
        /// </summary>
        public IDisplayFormatter GetDisplayFormatter(TraceDisplayFormat displayFormat, TraceConfigurationSignalTypeCode typeCode, DateTimeSignalTypeCode dateTimeTypeCode = DateTimeSignalTypeCode.unknown)
        {
            if (displayFormat != TraceDisplayFormat.Default)
                return GetStandardFormatter(displayFormat, typeCode, dateTimeTypeCode);

            return GetDefaultFormatter(typeCode, dateTimeTypeCode);
        }

        /// <summary>
        /// The display format and type code are not checked here. NamedValueFormatter passes them
        /// on, through its helper, each time it formats a value.
        /// </summary>
        public IDisplayFormatter GetNvtDisplayFormatter(
            TraceDisplayFormat displayFormat, 
            TraceConfigurationSignalTypeCode typeCode, 
            IDictionary<string, ValueUnion> namedValues)
        {
            return new NamedValueFormatter(namedValues, displayFormat, typeCode);
        }

        /// <summary>
        /// Several of these constructors throw ArgumentException when the type code doesn't fit the
        /// format. For example, Bool with a non-bool type throws, and DecimalFloat with an integer
        /// type throws.
        /// </summary>
        private static IDisplayFormatter GetStandardFormatter(TraceDisplayFormat displayFormat, TraceConfigurationSignalTypeCode typeCode, DateTimeSignalTypeCode dateTimeTypeCode)
        {
            switch (displayFormat)
            {
                case TraceDisplayFormat.DecimalSigned:
                    return new DecimalSignedFormatter(typeCode);
                case TraceDisplayFormat.DecimalUnsigned:
                    return new DecimalUnsignedFormatter(typeCode);
                case TraceDisplayFormat.Hex:
                    return new HexFormatter(typeCode);
                case TraceDisplayFormat.Oct:
                    return new OctFormatter(typeCode);
                case TraceDisplayFormat.Bin:
                    return new BinFormatter(typeCode);
                case TraceDisplayFormat.DecimalFloat:
                    return new FloatFormatter(typeCode);
                case TraceDisplayFormat.Bool:
                    return new BooleanFormatter(typeCode);
                // The time, date and time-of-day formatters ignore typeCode. Of these, only
                // LTimeFormatter receives dateTimeTypeCode.
                case TraceDisplayFormat.Time:
                    return new TimeFormatter();
                case TraceDisplayFormat.LTime:
                    return new LTimeFormatter(dateTimeTypeCode);
                case TraceDisplayFormat.TimeOfDay:
                    return new TimeOfDayFormatter();
                case TraceDisplayFormat.LTimeOfDay:
                    return new LTODFormatter();
                case TraceDisplayFormat.Date:
                    return new DateFormatter();
                case TraceDisplayFormat.LDateAndTime:
                    return new LDTFormatter();
                // Any format not listed falls back to FloatFormatter, which throws unless the type
                // is FLOAT or DOUBLE.
                default:
                    return new FloatFormatter(typeCode);
            }
        }

        private IDisplayFormatter GetDefaultFormatter(TraceConfigurationSignalTypeCode typeCode, DateTimeSignalTypeCode dateTimeTypeCode)
        {
            // The resolved format goes through the same switch, so default and explicit requests
            // build the same formatter types.
            var displayFormat = Utils.GetDefaultDisplayFormat(typeCode, dateTimeTypeCode);

            return GetStandardFormatter(displayFormat, typeCode, dateTimeTypeCode);
        }
    }
}
