// Stands in for the DevExpress control library (no registry serves it): a named value passed with a change
// event.
namespace DevExpress.XtraPrinting
{
    public class EventInfo
    {
        public EventInfo(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }
}
