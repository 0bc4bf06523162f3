// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface
// IPropertyChangedEventSourceContainer: gives, for a property id, the event source its property adapter listens to.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPropertyChangedEventSourceContainer
    {
        IPropertyChangedEventSource GetEventSourceForPropertyAdapter(string propertyID);
    }
}
