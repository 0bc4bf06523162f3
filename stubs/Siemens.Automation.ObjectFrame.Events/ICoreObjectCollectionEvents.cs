// Stands in for the host framework's object frame: a list of objects that tells of its changes.
namespace Siemens.Automation.ObjectFrame.Events
{
    public interface ICoreObjectCollectionEvents
    {
        event CollectionChangedEventHandler CollectionChangedEvent;
    }
}
