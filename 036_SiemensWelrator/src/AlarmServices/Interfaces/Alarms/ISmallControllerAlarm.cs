namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>A controller alarm of the smaller controllers, whose priority can be set back to its alarm class's as well.</summary>
    public interface ISmallControllerAlarm : ISimpleControllerAlarm
    {
        /// <summary>Gives the alarm the priority its alarm class sets for its type again.</summary>
        void ResetPriorityToTypeAlarmClassValue();
    }
}
