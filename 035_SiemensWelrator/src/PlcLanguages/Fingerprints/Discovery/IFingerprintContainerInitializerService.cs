#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Discovery
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// This interface defines a service that is used to determine which fingerprint container(s) do not exist at a given
    /// software target container.
    /// </summary>
    [PublicUse]
    public interface IFingerprintContainerInitializerService
    {
        /// <summary>
        /// Discovers fingerprint containers at the specified software target and all contained host portions. If containers
        /// are missing then the specified initializer data instances are returned. Already existing containers are
        /// not included.
        /// </summary>
        /// <param name="softwareTarget">The target to search the components on.</param>
        /// <returns>A collection of initializer data for missing containers or an empty collection (no null is returned).</returns>
        IEnumerable<FingerprintContainerInizializerData> GetMissingContainerInitializationData(ICoreObject softwareTarget);
    }
}
