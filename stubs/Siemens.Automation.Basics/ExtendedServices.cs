// Stands in for the host framework's Siemens.Automation.Basics class ExtendedServices: an interface asked of any
// object, which is the object itself where it implements it, else the service it provides of that type.
namespace Siemens.Automation.Basics
{
    public static class ExtendedServices
    {
        public static T GetInterface<T>(object serviceSource) where T : class
        {
            return serviceSource as T ?? (serviceSource as System.IServiceProvider)?.GetService(typeof(T)) as T;
        }
    }
}
