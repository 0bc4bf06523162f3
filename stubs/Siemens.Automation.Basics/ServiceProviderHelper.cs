// Stands in for the host framework's Siemens.Automation.Basics.ServiceProviderHelper: the object
// itself when it is of the asked type, else the service its provider gives.
namespace Siemens.Automation.Basics
{
    public static class ServiceProviderHelper
    {
        public static T AccessService<T>(this object provider) where T : class
        {
            return provider as T ?? (provider as System.IServiceProvider)?.GetService(typeof(T)) as T;
        }

        /// <summary>The object itself when it is of the service type, else the service of that type its provider gives.</summary>
        public static object AccessService(object provider, System.Type serviceType)
        {
            if (provider == null || serviceType == null)
            {
                return null;
            }
            return serviceType.IsInstanceOfType(provider) ? provider : (provider as System.IServiceProvider)?.GetService(serviceType);
        }
    }
}
