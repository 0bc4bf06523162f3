/*
 * Checks fingerprints and returns a sequence of results. It works either from ids looked up on a
 * provider or from given fingerprint objects checked against a container configuration.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Verification
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System.Collections.Generic;

    [PublicUse]
    public interface IFingerprintContainerCheck
    {
        IEnumerable<FingerprintCheckResult> Check(IFingerprintProvider providerToCheck, IEnumerable<FingerprintId> fingerprintsToCheck);

        IEnumerable<FingerprintCheckResult> Check(ConfigurationData containerConfig, IEnumerable<IFingerprint> fingerprintsToCheck);
    }
}
