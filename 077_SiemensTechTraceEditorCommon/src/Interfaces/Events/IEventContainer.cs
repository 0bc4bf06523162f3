namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>The events of a record.</summary>
    public interface IEventContainer
    {
        void AddEvents(System.Collections.Generic.IEnumerable<Event> events);
        void Clear();
    }
}
