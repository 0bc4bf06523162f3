namespace Siemens.Welrator.AlarmServices.Interfaces
{
    /// <summary>
    /// The kinds of alarm that a member of a block interface can stand for: the classic alarm types by their system function, a dynamic (type-based) alarm, or none.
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
        Dynamic
    }
}
