using System;
using Siemens.Welrator.Lang.Online;
namespace Siemens.Welrator.Lang.Online
{
    /// <summary>
    /// Provides the time.
    /// </summary>
    internal class TimeProvider : ITimeProvider
    {
        /// <summary>
        /// The default time provider.
        /// </summary>
        public static TimeProvider Default = new TimeProvider();

        /// <inheritdoc />
        public long GetUtcTicks()
        {
            // Ticks are 100-nanosecond units, so one second adds 10,000,000.
            return (DateTime.UtcNow).Ticks;
        }
    }
}
