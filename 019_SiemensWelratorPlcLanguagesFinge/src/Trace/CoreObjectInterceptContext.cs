/*
 * Describes a fingerprint intercept by the core object it concerns, exposing that object as the
 * raw context and building an identifier from the fingerprint's configuration name.
 */
namespace Siemens.Welrator.PlcLanguages.FingerprintService.Trace
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.Fingerprints;

    internal sealed class CoreObjectInterceptContext : InterceptContextBase
    {
        private readonly ICoreObject m_CoreObject;
        private readonly int m_ArtifactId;

        /// <summary>
        /// int.MinValue marks that no artifact id was given.
        /// </summary>
        public CoreObjectInterceptContext(FingerprintId id, ICoreObject coreObject, int artifactId = int.MinValue)
            : base(id)
        {
            this.m_CoreObject = coreObject;
            this.m_ArtifactId = artifactId;
        }

        public override object RawContextObject
        {
            get
            {
                return this.m_CoreObject;
            }
        }

        public override string ContextIdentifier
        {
            get
            {
                // For example, artifact id 5 appends "-5" to the configuration name, while the
                // default appends nothing.
                var id = this.m_ArtifactId != int.MinValue ? "-" + this.m_ArtifactId : String.Empty;
                return FingerprintId.GetConfigurationName(this.FingerprintId) + id;
            }
        }
    }
}
