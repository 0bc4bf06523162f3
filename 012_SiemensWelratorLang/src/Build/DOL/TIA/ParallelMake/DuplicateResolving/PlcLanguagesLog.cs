namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DuplicateResolving
{
    /// <summary>
    /// Service number of the PLC languages' direct log messages: 604, the number the make's
    /// DuplicateNumbersResolver logs each overlapping (duplicate) block pair under.
    /// </summary>
    internal enum PlcLanguagesLog
    {
        ModelOverlapping = 604,
    }

    /// <summary>
    /// Message number of the PLC languages' direct log messages: 666, the number the make's
    /// DuplicateNumbersResolver gives each duplicate block pair line (logged as an error).
    /// </summary>
    internal enum PlcLanguagesLogPriority
    {
        High = 666,
    }
}
