namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>
    /// The groups of alarms that the alarm manager lists by parent; Invalid lists all of them.
    /// </summary>
    public enum AlarmGroup
    {
        Invalid,
        Discrete,
        Custom,
        SystemDiagnostics,
        SystemDiagnosticsPlus
    }
}
