namespace Siemens.Welrator.SystemDiagnosis.Alarmhandling
{
    /// <summary>An alarm the system diagnosis code generator sends from the generated code, by its number.</summary>
    public interface IStlCodeGenAlarm
    {
        uint AlarmNumber { get; }
    }
}
