// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IServiceExtender: lets a property
// adapter wrap a service another part gave for it (e.g. the property container of its items).
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IServiceExtender
    {
        /// <summary>The service that stands in for the one given, or null to keep the one given.</summary>
        object GetExtendedService(System.Type serviceType, object service);
    }
}
