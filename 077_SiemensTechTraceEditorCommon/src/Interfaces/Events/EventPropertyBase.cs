namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>A named property of an event, shown in the event's detail tree.</summary>
    public abstract class EventPropertyBase
    {
        protected EventPropertyBase(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public EventPropertyStyle Style { get; } = new EventPropertyStyle();
    }
}
