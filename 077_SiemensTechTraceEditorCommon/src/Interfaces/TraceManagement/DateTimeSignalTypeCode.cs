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
        LTOD = Todl
    }
}
