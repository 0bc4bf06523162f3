namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>How a property of an event is shown: bold, expanded at first, highlighted.</summary>
    public class EventPropertyStyle
    {
        public bool Bold { get; set; }
        public bool DefaultExpanded { get; set; }
        public bool Highlighted { get; set; }
    }
}
