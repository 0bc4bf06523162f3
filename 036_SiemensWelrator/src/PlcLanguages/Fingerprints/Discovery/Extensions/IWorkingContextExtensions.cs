using System;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Discovery.Extensions
{
    /// <summary>
    /// Extension methods to <see cref="IWorkingContext"/>.
    /// </summary>
    public static class IWorkingContextExtensions
    {
        /// <summary>
        /// The filter is created once and shared by every call. It matches components that declare
        /// the factory interface by its full type name.
        /// </summary>
        private static readonly DlcLoadFilter s_FingerprintContainerDiscoveryLoadFilter = new DlcLoadFilter
        {
            InterfaceIds = new[] { typeof(IFingerprintContainerDiscoveryServiceFactory).FullName }
        };

        /// <summary>
        /// Provides an instance of the <see cref="IFingerprintContainerDiscoveryService"/> once the component is loaded.
        /// </summary>
        /// <param name="workingContext">The <see cref="IWorkingContext"/> used to load the service.</param>
        /// <returns>The <see cref="IFingerprintContainerDiscoveryService"/> instance.</returns>
        /// <exception cref="InvalidOperationException">If the service could not be provided.</exception>
        public static IFingerprintContainerDiscoveryService FingerprintContainerDiscoveryService(this IWorkingContext workingContext)
        {
            // A null context fails here with NullReferenceException, not ArgumentNullException.
            return workingContext.DlcManager.FingerprintContainerDiscoveryService();
        }

        /// <summary>
        /// Provides an instance of the <see cref="IFingerprintContainerDiscoveryService"/> once the component is loaded.
        /// </summary>
        /// <param name="dlcManager">The <see cref="IDlcManager"/> used to load the service.</param>
        /// <returns>The <see cref="IFingerprintContainerDiscoveryService"/> instance.</returns>
        /// <exception cref="InvalidOperationException">If the service could not be provided.</exception>
        public static IFingerprintContainerDiscoveryService FingerprintContainerDiscoveryService(this IDlcManager dlcManager)
        {
            // Single() throws InvalidOperationException when no matching component, or more than
            // one, is registered. That is the exception the doc comment promises.
            var dlcMetaInfo                         = dlcManager.FindDlcMetaInfos(s_FingerprintContainerDiscoveryLoadFilter).Single();
            // The loaded object is cast to the factory, so a component registered under this
            // interface but not implementing it throws InvalidCastException.
            var fingerprintContainerDiscoveryService = ((IFingerprintContainerDiscoveryServiceFactory)dlcManager.Load(dlcMetaInfo.ServiceId))
                                                                 .GetInstance();
            return fingerprintContainerDiscoveryService;
        }
    }
}
