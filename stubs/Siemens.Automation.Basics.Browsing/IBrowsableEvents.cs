// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IBrowsableEvents.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IBrowsableEvents
    {
        event BrowsableChangedEventHandler ObjectChangedEvent;
        event System.EventHandler<BrowsableTypeChangedEventArgs> TypeChangedEvent;
    }
}
