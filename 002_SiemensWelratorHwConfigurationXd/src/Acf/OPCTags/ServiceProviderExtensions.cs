using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>Services of the structure provider's objects, asked for by type.</summary>
    internal static class ServiceProviderExtensions
    {
        /// <summary>The service of the type the provider offers, or null.</summary>
        internal static T GetService<T>(this IServiceProvider serviceProvider) where T : class
        {
            return serviceProvider?.GetService(typeof(T)) as T;
        }
    }
}
