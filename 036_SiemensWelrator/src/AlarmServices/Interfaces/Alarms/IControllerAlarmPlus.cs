namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>A controller alarm of the newer controllers, which also has a priority and an alarm type.</summary>
    public interface IControllerAlarmPlus : ISimpleControllerAlarm
    {
        /// <summary>The number the controller knows the alarm by beside its own.</summary>
        uint SecondaryAlarmId { get; }

        /// <summary>Gives the alarm the priority its alarm class sets for its type again.</summary>
        void ResetPriorityToTypeAlarmClassValue();
    }
}
