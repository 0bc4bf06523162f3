using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Converter for DTL/SDT objects
    /// </summary>
    public static class DtlConverter
    {
        /// <summary>
        /// Convert from date time to nanoseconds
        /// </summary>
        /// <param name="dateTime">Object to convert from</param>
        /// <returns>Nanoseconds</returns>
        /// <remarks>Milliseconds will be discareded at Convert to PLC DT</remarks>
        public static long GetNanoSecondsFor(DateTime dateTime)
        {
            // One second is 1,000,000,000 ns, and one DateTime tick is 100 ns.
            const long SecondInNanoSeconds = 1000000000;
            // This rebuilds the same instant with the fractional second cut off and the same Kind.
            // The difference in ticks is then only the part below one second.
            DateTime fromDateTimeRoundedToSecondWithKind = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Kind);
            // For example, 12:00:00.1234567 leaves 1,234,567 ticks below the second, and 1,234,567
            // × 100 gives 123,456,700 ns.
            long nanoSeconds = (dateTime.Ticks - fromDateTimeRoundedToSecondWithKind.Ticks) * 100;

            // Together these checks keep the result within the range from 0 up to, but not
            // including, one second.
            if (nanoSeconds >= SecondInNanoSeconds)
            {
                throw new OverflowException(String.Format("The calculated nanoseconds: {0} exceeds a second: ", nanoSeconds));
            }

            if (nanoSeconds < 0)
            {
                throw new OverflowException(string.Format("The calculated nanoseconds: {0} are negative: ", nanoSeconds));
            }

            return nanoSeconds;
        }
    }
}
