namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>A property whose value is a time stamp of the device (ns).</summary>
    public class EventDateTimeProperty : EventPropertyBase
    {
        public EventDateTimeProperty(string name, ulong timestamp) : base(name)
        {
            Timestamp = timestamp;
        }

        public ulong Timestamp { get; }
    }
}
