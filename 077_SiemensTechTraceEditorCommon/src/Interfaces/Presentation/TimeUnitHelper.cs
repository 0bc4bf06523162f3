/*
 * Converts axis values between a time unit and nanoseconds using one factor per unit, and picks
 * for a range the largest unit it fills at least once. Both conversions and the best-fit search go
 * through NanoSecondsPerUnit, so changing one factor changes all three results.
 */
using System;

namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    /// <summary>
    /// Time units of an axis: their short names and conversions to and from nanoseconds.
    /// </summary>
    public static class TimeUnitHelper
    {
        /// <summary>
        /// Short label texts; none exists for Automatic or Cycle.
        /// </summary>
        public const string ShortTimeUnitNanoSeconds = "ns";
        public const string ShortTimeUnitMicroSeconds = "µs";
        public const string ShortTimeUnitMilliSeconds = "ms";
        public const string ShortTimeUnitSeconds = "s";
        public const string ShortTimeUnitMinutes = "min";
        public const string ShortTimeUnitHours = "h";
        public const string ShortTimeUnitDays = "d";

        /// <summary>Nanoseconds in one unit; Automatic counts as milliseconds.</summary>
        public static double NanoSecondsPerUnit(TimeUnit timeUnit)
        {
            switch (timeUnit)
            {
                case TimeUnit.NanoSeconds: return 1;
                case TimeUnit.MicroSeconds: return 1e3;
                case TimeUnit.Seconds: return 1e9;
                case TimeUnit.Minutes: return 60e9;
                case TimeUnit.Hours: return 3600e9;
                case TimeUnit.Days: return 86400e9;
                // MilliSeconds, Automatic and Cycle all land here, each at 1e6 ns.
                default: return 1e6;
            }
        }

        public static double ConvertToNanoSeconds(double value, TimeUnit timeUnit)
        {
            return value * NanoSecondsPerUnit(timeUnit);
        }

        public static double ConvertFromNanoSeconds(double nanoSeconds, TimeUnit timeUnit)
        {
            // No unit factor is zero, so this never divides by zero; for example, 2.5e6 ns in
            // MilliSeconds gives 2.5.
            return nanoSeconds / NanoSecondsPerUnit(timeUnit);
        }

        /// <summary>The largest unit in which a range in nanoseconds is at least one.</summary>
        public static TimeUnit GetBestFitTimeUnit(double rangeInNanoSeconds)
        {
            // Abs makes a negative range pick the same unit as its magnitude.
            double range = Math.Abs(rangeInNanoSeconds);
            // Units are tested largest first, so 5e9 ns fails Days, Hours and Minutes and returns
            // Seconds; NaN fails every test and falls through to NanoSeconds.
            foreach (var unit in new[] { TimeUnit.Days, TimeUnit.Hours, TimeUnit.Minutes, TimeUnit.Seconds, TimeUnit.MilliSeconds, TimeUnit.MicroSeconds })
            {
                if (range >= NanoSecondsPerUnit(unit))
                    return unit;
            }
            return TimeUnit.NanoSeconds;
        }
    }
}
