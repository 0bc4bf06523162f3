// Stands in for the host framework's Siemens.Automation.CommonServices class LocationNavigatorPropertyAdapter, as the
// PLC languages name it: a named property whose value is a location to go to; it serves its location navigator.
namespace Siemens.Automation.CommonServices
{
    public class LocationNavigatorPropertyAdapter : System.IServiceProvider
    {
        private readonly ILocationNavigator m_LocationNavigator;

        public LocationNavigatorPropertyAdapter(string propertyName, ILocationNavigator locationNavigator)
        {
            PropertyName = propertyName;
            m_LocationNavigator = locationNavigator;
        }

        public string PropertyName { get; }

        public object GetService(System.Type serviceType)
        {
            return serviceType != null && serviceType.IsInstanceOfType(m_LocationNavigator) ? m_LocationNavigator : null;
        }
    }
}
