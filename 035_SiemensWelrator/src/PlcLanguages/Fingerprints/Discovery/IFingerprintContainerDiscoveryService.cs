#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Discovery
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// This class encapsulates a singleton service that is responsible for discovery
    /// existing fingerprint containers on a specified parent software target container
    /// or specific object.
    /// </summary>
    [PublicUse]
    public interface IFingerprintContainerDiscoveryService
    {
        /// <summary>
        /// Returns the fingerprint container component of the supplied core object. If the
        /// component does not exist, null is returned.
        /// </summary>
        /// <param name="coreObject">Object to check.</param>
        /// <returns>Fingerprint container or null.</returns>
        DiscoveryResult DiscoverContainer(ICoreObject coreObject);

        /// <summary>
        /// Discovers fingerprint containers at the specified software target and all contained host portions.
        /// </summary>
        /// <param name="softwareTargetCoreObject">The target to search the components on.</param>
        /// <returns>A collection of found components or an empty collection (no null is returned).</returns>
        IEnumerable<DiscoveryResult> DiscoverContainers(ICoreObject softwareTargetCoreObject);
    }
}
