namespace Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses
{
    /// <summary>An alarm class of the project (e.g. the system's acknowledged and unacknowledged classes): its name and whether its alarms must be acknowledged.</summary>
    public interface IAlarmClass
    {
        string Name { get; }

        bool Acknowledgement { get; set; }

        /// <summary>The number that tells the class apart in the project.</summary>
        int GlobalId { get; }

        int Priority { get; }

        event System.EventHandler<Siemens.Welrator.AlarmServices.EventArgs.AlarmEventArgs> NameChanged;

        event System.EventHandler<Siemens.Welrator.AlarmServices.EventArgs.AlarmEventArgs> AcknowledgementChanged;

        event System.EventHandler<Siemens.Welrator.AlarmServices.EventArgs.AlarmEventArgs> PriorityChanged;
    }
}
