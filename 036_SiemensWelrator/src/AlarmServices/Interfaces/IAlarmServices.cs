namespace Siemens.Welrator.AlarmServices.Interfaces
{
    /// <summary>
    /// The alarm services of a project (the DLC "Siemens.Welrator.AlarmServices"), through which the PLC languages reach the alarm manager.
    /// </summary>
    public interface IAlarmServices
    {
        Alarms.IAlarmManager AlarmManager { get; }

        AlarmClasses.IAlarmClassManager AlarmClassManager { get; }
    }
}
