namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>A property whose value links to a project object or a help page.</summary>
    public class EventLinkProperty : EventPropertyBase
    {
        public EventLinkProperty(string name, string value, LinkData linkData) : base(name)
        {
            Value = value;
            LinkData = linkData;
        }

        public string Value { get; }
        public LinkData LinkData { get; }
    }
}
