using Siemens.Welrator.SystemDiagnosis.Alarmhandling;

namespace Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Textlist
{
    /// <summary>Registers the alarms the system diagnosis code generator needs, by alarm category and error text list.</summary>
    public interface IDiagnosticAlarmManager
    {
        IStlCodeGenAlarm RegisterAlarm(int categoryId, int errorTextListID);
    }
}
