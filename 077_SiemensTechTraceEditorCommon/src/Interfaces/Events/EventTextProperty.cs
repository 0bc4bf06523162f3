namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>A property whose value is a text, shown in one line or in a text area.</summary>
    public class EventTextProperty : EventPropertyBase
    {
        private EventTextProperty(string name, string value, bool isTextArea) : base(name)
        {
            Value = value;
            IsTextArea = isTextArea;
        }

        public string Value { get; }
        public bool IsTextArea { get; }

        public static EventTextProperty CreateTextProperty(string name, string value) => new EventTextProperty(name, value, false);

        public static EventTextProperty CreateTextAreaProperty(string name, string value) => new EventTextProperty(name, value, true);
    }
}
