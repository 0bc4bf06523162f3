namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>An alarm of a controller that the engineering defines (an alarm number, its texts and alarm class).</summary>
    public interface ISimpleControllerAlarm : IAlarm
    {
    }
}
