#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Discovery
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// This is the interface of the factory singleton that is responsible instantiating a discovery service. While the service itself
    /// is DAT-specific and not accessible, the factory is accessible and will always return a working discovery service. The service
    /// is stateless and can be discarded after a discovery operation has been performed - a new instance is not required.
    /// </summary>
    [PublicUse]
    public interface IFingerprintContainerDiscoveryServiceFactory
    {
        /// <summary>
        /// Returns a new instance of the service.
        /// </summary>
        /// <returns>The new service that may be used to discover fingerprint containers on a given object tree.</returns>
        IFingerprintContainerDiscoveryService GetInstance();
    }
}
