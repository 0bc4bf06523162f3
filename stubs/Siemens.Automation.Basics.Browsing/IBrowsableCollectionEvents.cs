// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IBrowsableCollectionEvents.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IBrowsableCollectionEvents
    {
        event BrowsableCollectionChangedEventHandler CollectionChangedEvent;
    }
}
