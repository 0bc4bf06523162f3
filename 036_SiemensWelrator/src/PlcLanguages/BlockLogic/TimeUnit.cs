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
        Hours = 6
    }
}
