// Stands in for the host framework's extensions that look up a service an object of the object frame offers.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.Basics.Extensions
{
    public static class CoreObjectServiceExtensions
    {
        /// <summary>The service of type <typeparamref name="T"/> the object offers; false (and null) if none.</summary>
        public static bool TryGetService<T>(this ICoreObject coreObject, out T service) where T : class
        {
            service = coreObject?.GetCoreService(typeof(T)) as T;
            return service != null;
        }

        /// <summary>The service of type <typeparamref name="T"/> the browsable offers (as a service provider, else the browsable
        /// itself where it is one); false (and null) if none.</summary>
        public static bool TryGetService<T>(this Siemens.Automation.Basics.Browsing.IBrowsable browsable, out T service) where T : class
        {
            service = (browsable as System.IServiceProvider)?.GetService(typeof(T)) as T ?? browsable as T;
            return service != null;
        }

        /// <summary>The service of type <typeparamref name="T"/> the property adapter offers; false (and null) if none.</summary>
        public static bool TryGetService<T>(this Siemens.Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter, out T service) where T : class
        {
            service = propertyAdapter?.GetService(typeof(T)) as T;
            return service != null;
        }
    }
}
