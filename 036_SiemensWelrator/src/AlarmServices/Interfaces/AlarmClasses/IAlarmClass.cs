namespace Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses
{
    /// <summary>An alarm class of the project (e.g. the system's acknowledged and unacknowledged classes): its name and whether its alarms must be acknowledged.</summary>
    public interface IAlarmClass
    {
        string Name { get; }

        bool Acknowledgement { get; }
    }
}
