namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>The date or time type of a signal; None for a plain value.</summary>
    public enum DateTimeSignalTypeCode
    {
        None,
        Dt,
        Dtl,
        Dtls,
        Time,
        Tod,
        Todl,
        LTIME,
        DATE,
        t_timespan,
        NONE = None,
        unknown = None,
        DT = Dt,
        TIME = Time,
        TOD = Tod,
        LTOD = Todl,
        // The spellings of the S7-1500 device side (076): DATE_AND_TIME is DT, LDT the date and time in nanoseconds;
        // LDATE and LTIME32 are kinds of their own.
        NOT_DEFINED = None,
        DATE_AND_TIME = Dt,
        LDT = Dtls,
        LDATE = 10,
        LTIME32 = 11
    }
}
