using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Time stamps of the PLC languages: the engineering time (a UTC <see cref="DateTime"/>) and the PLC time
    /// (nanoseconds since 1970-01-01 UTC, as the PLC stores time stamps and signatures).
    /// </summary>
    public static class DateTimeExtensions
    {
        private static readonly DateTime s_PlcEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly object s_Lock = new object();
        private static DateTime s_LastTime = DateTime.MinValue;
        private static DateTime? s_FixedCompileTime;

        /// <summary>The time stamp that stands for "no time": PLC time 0.</summary>
        public static readonly DateTime Empty = s_PlcEpoch;

        /// <summary>
        /// The current UTC time, later than every time handed out before, so that time stamps taken one after
        /// the other always differ; while a compile time is fixed, that time.
        /// </summary>
        public static DateTime EnhancedUtcNow
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_FixedCompileTime.HasValue)
                    {
                        return s_FixedCompileTime.Value;
                    }
                    DateTime now = DateTime.UtcNow;
                    if (now <= s_LastTime)
                    {
                        now = s_LastTime.AddTicks(1);
                    }
                    s_LastTime = now;
                    return now;
                }
            }
        }

        /// <summary>
        /// Fixes the current time as the time of the compile that starts (true), so that all its time stamps
        /// are equal, or releases it when the compile ends (false).
        /// </summary>
        public static void FixCurrentCompileTime(bool fix)
        {
            if (fix)
            {
                DateTime compileTime = EnhancedUtcNow;
                lock (s_Lock)
                {
                    s_FixedCompileTime = compileTime;
                }
            }
            else
            {
                lock (s_Lock)
                {
                    s_FixedCompileTime = null;
                }
            }
        }

        /// <summary>Whether the time is the default value of a time (none was set).</summary>
        public static bool IsDefault(this DateTime time)
        {
            return time == default(DateTime);
        }

        /// <summary>Converts a PLC time (nanoseconds since 1970-01-01 UTC) to a UTC engineering time.</summary>
        public static DateTime ConvertPLCToESTime(this ulong plcTime)
        {
            return s_PlcEpoch.AddTicks((long)(plcTime / 100UL));
        }

        /// <summary>Converts an engineering time to PLC time (nanoseconds since 1970-01-01 UTC); earlier times give 0.</summary>
        public static ulong ConvertESToPLCTime(this DateTime time)
        {
            DateTime utc = time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time;
            long ticks = utc.Ticks - s_PlcEpoch.Ticks;
            return ticks <= 0 ? 0UL : (ulong)ticks * 100UL;
        }
    }
}
