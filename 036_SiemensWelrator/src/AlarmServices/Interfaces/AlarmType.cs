namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>
    /// The kinds of alarm that a member of a block interface can stand for: the classic alarm types by their system function, a dynamic (type-based) alarm, or none;
    /// and the kinds of alarm object the alarm services create for them and for the system diagnosis: controller and PC alarms, system alarms, provider errors,
    /// discharged alarms and downtime messages. Its users import this namespace beside Siemens.Welrator.AlarmServices.Interfaces and ObjectFrame; the RSE only this one.
    /// </summary>
    public enum AlarmType
    {
        None,
        Alarm,
        Alarm8,
        Alarm8P,
        AlarmDQ,
        AlarmS,
        AlarmSQ,
        Notify,
        Notify8P,
        Dynamic,
        SimpleControllerAlarm,
        SimpleControllerDischarged,
        ControllerPlusDischarged,
        PCAlarm,
        System,
        SystemVesioned,
        ProviderError,
        SimatinicOrIxsaLorBasedError,
        ExtendedSimatinicProviderError,
        WarningAsDowntime,
        MessageAsDowntime
    }
}
