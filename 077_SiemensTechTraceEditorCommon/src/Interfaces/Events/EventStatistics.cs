namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>The counts over a record's events (events, commands, errors, alarms ...), as text properties.</summary>
    public class EventStatistics : EventPropertyContainer
    {
        public EventStatistics(string name) : base(name, string.Empty)
        {
        }
    }
}
