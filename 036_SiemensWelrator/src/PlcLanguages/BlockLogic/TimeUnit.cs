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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Hour = 7,
        MICROS_TIME_UNIT = 8,
        MS_TIME_UNIT = 9,
        MicroSecond = 10,
        Microsecond = 11,
        MilliSecond = 12,
        Millisecond = 13,
        Minute = 14,
        Nanosecond = 15,
        Second = 16,
        US = 17,
        Undefined = 18,
        microSeconds = Microseconds,
        nanoSeconds = Nanoseconds,
        seconds = Seconds,
        undefined = 22,
    }
}
