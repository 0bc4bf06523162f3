// Stands in for the host framework's Siemens.Automation.Basics typed service lookup on a service provider
// (GetService<T>()), as the PLC languages call it.
using System;

namespace Siemens.Automation.Basics
{
    public static class ServiceProviderExtensions
    {
        /// <summary>The provider's service of the type, or null.</summary>
        public static T GetService<T>(this IServiceProvider serviceProvider) where T : class
        {
            return serviceProvider.GetService(typeof(T)) as T;
        }

        /// <summary>The provider's service of the type; false (and null) if none.</summary>
        public static bool TryGetService<T>(this IServiceProvider serviceProvider, out T service) where T : class
        {
            service = serviceProvider?.GetService(typeof(T)) as T;
            return service != null;
        }

        /// <summary>The provider's service of the type of that full name (a type of a loaded assembly), or null.</summary>
        public static object GetService(this IServiceProvider serviceProvider, string serviceTypeName)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(serviceTypeName);
                if (type != null)
                {
                    return serviceProvider.GetService(type);
                }
            }
            return null;
        }
    }
}
