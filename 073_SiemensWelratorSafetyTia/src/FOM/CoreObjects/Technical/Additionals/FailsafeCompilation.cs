/*
 * Exposes the compilation data kept on a core object. The overall signature and the time of the
 * last generation pass straight through to the IFailsafeCompilationInfo attribute set. A list of
 * named version entries lives in the IFailsafeVersion attribute set. UpdateFailsafeVersion drops
 * the first entry matching the given name, appends a new one stamped with the current UTC time,
 * and writes the whole array back.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FailsafeCompilation : FailsafeObjectBase, IFailsafeCompilation
    {
        /// <summary>
        /// RECREATE_INTERFACE
        /// </summary>
        internal FailsafeCompilation(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory) : base(coreObject, failsafeObjectFactory)
        {
        }

        /// <summary>
        /// See <see cref="IFailsafeCompilation.OverallSignature"/>
        /// </summary>
        public int OverallSignature
        {
            get => CoreObject.GetAttributeSet<IFailsafeCompilationInfo>().OverallSignature;
            set => CoreObject.GetAttributeSet<IFailsafeCompilationInfo>().OverallSignature = value;
        }

        /// <summary>
        /// See <see cref="IFailsafeCompilation.TryGetFailsafeVersion"/>
        /// </summary>
        public bool TryGetFailsafeVersion(IEnumerable<string> namesofVersion, out FailsafeVersionElement versionElement)
        {
            // Takes the first stored entry whose name appears in the given names.
            versionElement = this.FailsafeVersions.FirstOrDefault(t => namesofVersion.Contains(t.Name));
            // When nothing matches, FirstOrDefault gives the default element, which compares as
            // zero to default, so false is returned.
            return versionElement.CompareTo(default) != 0;
        }

        /// <summary>
        /// See <see cref="IFailsafeCompilation.UpdateFailsafeVersion"/>
        /// </summary>
        public void UpdateFailsafeVersion(string failsafeVersionName, int failsafeVersionId, short failsafeVersionType, string description)
        {
            // Holds the stored array, or a new empty one when the attribute is null.
            // TryGetFailsafeVersion removes at most one match, the first one found.
            var failsafeVersions = this.FailsafeVersions;
            if (TryGetFailsafeVersion(new List<string>() {failsafeVersionName}, out var version))
            {
                failsafeVersions.Remove(version);
            }

            failsafeVersions.Add(new FailsafeVersionElement(System.DateTime.UtcNow, description, failsafeVersionId,
                failsafeVersionName, failsafeVersionType));

            // Writing the array back also stores it for the first time when the attribute was null
            // before this call.
            VersionAttribute.FailsafeVersions = failsafeVersions;
        }

        /// <summary>
        /// Timestamp of last performed generation
        /// </summary>
        public long TimeLastGen
        {
            get => CoreObject.GetAttributeSet<IFailsafeCompilationInfo>().TimeLastGen;
            set => CoreObject.GetAttributeSet<IFailsafeCompilationInfo>().TimeLastGen = value;
        }

        /// <summary>
        /// A null attribute reads as a fresh empty array, which is not stored until it is assigned
        /// back.
        /// </summary>
        private ArrayOfFailsafeVersions FailsafeVersions => this.VersionAttribute.FailsafeVersions ?? new ArrayOfFailsafeVersions();

        private IFailsafeVersion VersionAttribute => CoreObject.GetAttributeSet<IFailsafeVersion>();
    }
}
