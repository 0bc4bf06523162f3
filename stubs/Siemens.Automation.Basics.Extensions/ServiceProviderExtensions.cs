// Stands in for the host framework's extension that looks up a service any service provider offers.
namespace Siemens.Automation.Basics.Extensions
{
    public static class ServiceProviderExtensions
    {
        /// <summary>The service of type <typeparamref name="T"/> the provider offers; false (and null) if none.</summary>
        public static bool TryGetService<T>(this System.IServiceProvider serviceProvider, out T service) where T : class
        {
            service = serviceProvider?.GetService(typeof(T)) as T;
            return service != null;
        }
    }
}
