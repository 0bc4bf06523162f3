namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The time a time-of-day OB runs by, as its property shows it: the local system time or UTC. The numbers are
    /// those of <see cref="OBTimeMode"/> (Local, System), which the open interface reads the value as.
    /// </summary>
    internal enum TimeOfDayMode
    {
        LocalSystemTime = 1,
        UTC = 2,
    }
}
