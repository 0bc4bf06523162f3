namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Time unit type, not defined in Lang.Plc.
    /// </summary>
    public enum TimeUnit
    {
        /// <summary>
        /// Undef is zero, so an unset value reads as undefined. The units then rise in size.
        /// </summary>
        Undef = 0,
        Nanoseconds = 1,
        Microseconds = 2,
        Milliseconds = 3,
        Seconds = 4,
        Minutes = 5,
        Hours = 6,
        // Members the PLC languages name that this copy lacked: the units above under the names the block logic's
        // property adapters and OB info give them (MS milliseconds, MICROS and US microseconds).
        Hour = Hours,
        MICROS_TIME_UNIT = Microseconds,
        MS_TIME_UNIT = Milliseconds,
        MicroSecond = Microseconds,
        Microsecond = Microseconds,
        MilliSecond = Milliseconds,
        Millisecond = Milliseconds,
        Minute = Minutes,
        Nanosecond = Nanoseconds,
        Second = Seconds,
        US = Microseconds,
        Undefined = Undef,
        microSeconds = Microseconds,
        nanoSeconds = Nanoseconds,
        seconds = Seconds,
        undefined = Undef,
        // As the safety UI's runtime group view (074) names them.
        MicroSeconds = Microseconds,
        MilliSeconds = Milliseconds,
    }
}
