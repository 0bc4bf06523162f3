using System;

namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    /// <summary>
    /// Trace time stamps: nanoseconds since the Unix epoch (UTC).
    /// </summary>
    public static class TraceTime
    {
        public static readonly DateTime UnixStartTimeUTC = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>The UTC time of a trace time stamp in nanoseconds.</summary>
        public static DateTime ConvertTraceTime(double nanoSeconds)
        {
            return UnixStartTimeUTC.AddTicks((long)(nanoSeconds / 100));
        }

        public static DateTime ConvertTraceTime(ulong nanoSeconds)
        {
            return UnixStartTimeUTC.AddTicks((long)(nanoSeconds / 100));
        }
    }
}
