/*
 * Converts between trace durations counted in PLC cycles and time values shown to the user,
 * treating the cycle time as nanoseconds and a TimeSpan tick as 100 ns. CalculateDurationTime and
 * ConvertCyclesToTime go from cycles to time by multiplying by the reduction factor and the cycle
 * time. CalculateDurationTimeFromTimeSpan and ConvertTimeToCycles go back by dividing by them.
 * ConvertTo and ConvertFrom wrap these for text display and input: cycle counts pass through
 * unchanged, and other units are parsed with the VAT syntax check service. The class keeps no
 * state beyond the tick constant.
 */
using System;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.ViewModel;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    /// <summary>
    ///     Convert cycle time values of the PLC to time values for the user interface.
    /// </summary>
    internal class CycleTimeConverter : ICycleTimeConverter
    {
        /// <summary>
        /// TimeSpan ticks are 100 ns, so dividing a nanosecond product by this value yields ticks.
        /// </summary>
        private const int s_NsPerTick = 100;

        /// <summary>
        /// Multiplies cycles by the reduction and by the cycle time to get nanoseconds, then
        /// divides to ticks. For example, 10 cycles with reduction 2 and a 1,000,000 ns cycle give
        /// 20,000,000 ns, which is 200,000 ticks or 20 ms. Any remainder below 100 ns is truncated.
        /// </summary>
        public TimeSpan CalculateDurationTime(ulong cycleTime, long duration, long reduction)
        {
            duration = duration * reduction;

            duration *= (long)cycleTime;
            duration /= s_NsPerTick;

            var timeSpan = new TimeSpan(duration);

            return timeSpan;
        }

        public long CalculateDurationTimeFromTimeSpan(TimeSpan timeSpan, ulong cycleTime, long reduction)
        {
            var duration = 0L;

            // Any zero or negative input returns 0, which also keeps the divisions below from
            // dividing by zero.
            if (timeSpan.Ticks > 0 && cycleTime > 0 && reduction > 0)
            {
                // The span is scaled to nanoseconds first, so the integer divisions truncate only
                // the final result.
                duration = timeSpan.Ticks * s_NsPerTick;
                // Reversing the example above, 200,000 ticks become 20,000,000 ns; dividing by
                // reduction 2 and cycle time 1,000,000 gives 10 cycles.
                duration /= reduction;
                duration /= (long)cycleTime;

                return duration;
            }

            return duration;
        }

        public object ConvertTo(ulong cycleTime, long duration, TimeUnit timeUnit, long reduction)
        {
            string convertedValue;
            // Cycle counts are shown as the raw integer; every other unit goes through a TimeSpan.
            if (timeUnit == TimeUnit.Cycle)
            {
                convertedValue = Convert.ToString(duration, CultureInfo.InvariantCulture);
            }
            else
            {
                var timeSpan = CalculateDurationTime(cycleTime, duration, reduction);
                double time;
                if (timeUnit == TimeUnit.Millisecond)
                {
                    time = timeSpan.TotalMilliseconds;
                }
                else
                {
                    // Any unit other than Cycle and Millisecond is displayed in seconds.
                    time = timeSpan.TotalSeconds;
                }

                // The pattern keeps at least one and at most seven decimals, so 20 ms prints as
                // "20.0" and 0.02 s prints as "0.02".
                convertedValue = string.Format(CultureInfo.InvariantCulture, "{0:0.0######}", time);
            }

            return convertedValue;
        }

        /// <summary>
        /// This method does not enforce lowerBound and upperBound; they only appear in the error
        /// messages.
        /// </summary>
        public long ConvertFrom(ulong cycleTime, object value, TimeUnit timeUnit, long reduction, uint lowerBound, uint upperBound, IServiceProvider services)
        {
            long convertedValue;
            var syntaxCheck = BusinessLogicHelper.GetService<IVatSyntaxCheck>(services);
            IConstant expression;

            if (timeUnit == TimeUnit.Cycle)
            {
                // Cycle input must parse as a DInt constant; a failed parse or a constant of
                // another type throws with the cycle bounds in the message.
                if (!syntaxCheck.ParseValue((string)value, Format.CommonFormat, TypeClass.TypeDInt, out expression) ||
                    expression.ConstantValue.DataType != TypeClass.TypeDInt)
                {
                    throw new TypeConversionException(new MultiLanguageString(Resources.IntegerTypeConverterError, lowerBound, upperBound));
                }
                convertedValue = expression.ConstantValue.DintVal;
            }
            else
            {
                var converter = new DoubleTypeConverter(InputType.UnsignedDecimalNumber, 15);
                // Input is first read as an unsigned decimal and rewritten in invariant culture,
                // so the syntax check sees a '.' decimal separator.
                var doubleValue = ((double)converter.ConvertFrom(value)).ToString(CultureInfo.InvariantCulture);

                if (!syntaxCheck.ParseValue(doubleValue, Format.CommonFormat, TypeClass.TypeLReal, out expression))
                {
                    // The error message shows the bounds in the chosen time unit rather than in
                    // cycles.
                    var lower = ConvertCyclesToTime(cycleTime, lowerBound, timeUnit, reduction);
                    var upper = ConvertCyclesToTime(cycleTime, upperBound, timeUnit, reduction);

                    var lowerStr = Convert.ToString(lower, CultureInfo.InvariantCulture);
                    var upperStr = Convert.ToString(upper, CultureInfo.InvariantCulture);

                    throw new TypeConversionException(new MultiLanguageString(
                        string.Format(Resources.TimeTypeConverterError, lowerStr, upperStr)));
                }

                double time = expression.ConstantValue.LRealVal;

                // When the parsed constant is not an LReal, its DInt value is taken instead.
                if (expression.ConstantValue.DataType != TypeClass.TypeLReal)
                {
                    time = expression.ConstantValue.DintVal;
                }

                convertedValue = ConvertTimeToCycles((long)cycleTime, time, timeUnit, reduction);
            }

            return convertedValue;
        }

        private long ConvertTimeToCycles(long cycleTime, double time, TimeUnit timeUnit, long reduction)
        {
            // The cycle time is reduced to whole ticks first, so 1,000,000 ns becomes 10,000 ticks
            // and anything below 100 ns becomes 0.
            cycleTime /= s_NsPerTick;
            var cycleTimeSpan = new TimeSpan(cycleTime);

            double valueInCycles;

            switch (timeUnit)
            {
                case TimeUnit.Second:
                    // Example: 0.02 s becomes 200,000 ticks after rounding; divided by 10,000
                    // ticks per cycle, that gives 20 cycles.
                    valueInCycles = Math.Round(time * TimeSpan.TicksPerSecond) / cycleTimeSpan.Ticks;
                    break;
                case TimeUnit.Millisecond:
                    valueInCycles = Math.Round(time * TimeSpan.TicksPerMillisecond) / cycleTimeSpan.Ticks;
                    break;
                default:
                    valueInCycles = time;
                    break;
            }

            // Reduction 2 turns those 20 cycles into 10. The cast below truncates toward zero, so
            // 10.9 becomes 10.
            valueInCycles /= reduction;

            return (long)valueInCycles;
        }

        private double ConvertCyclesToTime(ulong cycleTime, long duration, TimeUnit timeUnit, long reduction)
        {
            double timeValue;
            var timeSpan = CalculateDurationTime(cycleTime, duration, reduction);
            switch (timeUnit)
            {
                case TimeUnit.Second:
                    timeValue = timeSpan.TotalSeconds;
                    break;
                case TimeUnit.Millisecond:
                    timeValue = timeSpan.TotalMilliseconds;
                    break;
                default:
                    // Cycle durations are returned unchanged.
                    return duration;
            }

            return timeValue;
        }
    }
}
