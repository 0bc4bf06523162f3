/*
 * Units a time axis can use; TimeUnitHelper gives Automatic and Cycle no factor of their own.
 */
namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    /// <summary>The unit of a time axis.</summary>
    public enum TimeUnit
    {
        Automatic,
        NanoSeconds,
        MicroSeconds,
        MilliSeconds,
        Seconds,
        Minutes,
        Hours,
        Days,
        Cycle,
        /// <summary>
        /// Aliases with the same values as MilliSeconds and Seconds.
        /// </summary>
        Millisecond = MilliSeconds,
        Second = Seconds
    }
}
