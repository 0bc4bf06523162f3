namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>A list of link properties under one name (a call structure).</summary>
    public class EventLinkListProperty : EventPropertyContainer
    {
        public EventLinkListProperty(string name) : base(name, string.Empty)
        {
        }
    }
}
