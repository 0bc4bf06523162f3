using System.Collections.Generic;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Container for compile controle informations
    /// </summary>
    public interface IFailsafeCompilation : IFObject
    {
        /// <summary>
        /// OverallSignature from runtimegroup version
        /// </summary>
        int OverallSignature { get; set; }

        /// <summary>
        /// Tries to get a specific failsafe version.
        /// </summary>
        /// <param name="namesofVersion">The names of the version to find.</param>
        /// <param name="versionElement">The version element.</param>
        /// <returns>true when the version is found; otherwise false.</returns>
        bool TryGetFailsafeVersion(IEnumerable<string> namesofVersion, out FailsafeVersionElement versionElement);

        /// <summary>
        /// Update the FailsafeVersion string array
        /// </summary>
        /// <param name="failsafeVersionName">The name of the failsafe version</param>
        /// <param name="failsafeVersionId">The id of the failsafe version</param>
        /// <param name="failsafeVersionType">The type of the failsafe version</param>
        /// <param name="description">The description of the failsafe version</param>
        void UpdateFailsafeVersion(string failsafeVersionName, int failsafeVersionId, short failsafeVersionType, string description);

        /// <summary>
        /// Last generation as number
        /// </summary>
        long TimeLastGen { get; set; }
    }
}
