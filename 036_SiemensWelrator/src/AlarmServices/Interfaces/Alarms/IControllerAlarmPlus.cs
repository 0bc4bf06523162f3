namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>A controller alarm of the newer controllers, which also has a priority and an alarm type.</summary>
    public interface IControllerAlarmPlus : ISimpleControllerAlarm
    {
    }
}
