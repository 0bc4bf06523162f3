namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>An alarm of a controller that the engineering defines (an alarm number, its texts and alarm class).</summary>
    public interface ISimpleControllerAlarm : IAlarm
    {
        /// <summary>Whether the alarm must be acknowledged.</summary>
        bool Acknowledgement { get; set; }
    }
}
