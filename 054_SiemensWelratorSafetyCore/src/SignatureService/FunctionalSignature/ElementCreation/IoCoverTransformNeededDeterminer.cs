using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// In general the CoverModule is the same for each instance if it has the same pployability setting,
    /// the same gateway block type and the exact same codetemplate.
    /// So the generated codeContent could be re-used for additional covers with the same settings.
    /// In this class the additional settings for the covers are stored, so the re-used cover codecontent can be
    /// added to the module, while all not modified logic components are used from the stored codecontent and
    /// only different logic parts are re-generated for each additional covers.
    /// </summary>
    internal class IoCoverTransformNeededDeterminer : IIoCoverTransformNeededDeterminer
    {
        /// <summary>
        /// Covers whose local code content and relevant module settings are equal count as already
        /// handled, so their generated code can be reused instead of regenerated.
        /// </summary>
        private readonly HashSet<RelevantCoverInformation> m_HandledCoverBlocks = new HashSet<RelevantCoverInformation>();
        
        public bool CoverAlreadyHandled(IIoCoverBlockInfoAccessor coverBlockInfoAccessor)
        {
            // A new key object is built on each call. Lookup therefore depends on the value
            // equality defined in RelevantCoverInformation, not on reference identity.
            return m_HandledCoverBlocks.Contains(new RelevantCoverInformation(coverBlockInfoAccessor.LocalCodeContent, coverBlockInfoAccessor));
        }

        public void CoverFinished(IIoCoverBlockInfoAccessor coverBlockInfoAccessor)
        {
            m_HandledCoverBlocks.Add(new RelevantCoverInformation(coverBlockInfoAccessor.LocalCodeContent, coverBlockInfoAccessor));
        }

        /// <summary>
        /// Mapped the relevant info of the cover instance to create a hash for the cover instance, which can be saved for each codecontent to react,
        /// if the already generated module content is not only usable for the same instance. E.g. The same module with two covers, which were inserted with an input or output changer or with different
        /// ployability setup at the module.
        /// </summary>
        private class RelevantCoverInformation
        {
            /// <summary>
            /// These values are captured once at construction. If the module changes later, keys
            /// already stored in the set are not updated.
            /// </summary>
            private readonly bool m_CrcSeedSupported;

            private readonly bool m_HasQualifiers;

            private readonly int m_ChannelPassivationSetting;

            private readonly BlockType m_BlockType;

            private readonly CodeTemplate m_CodeTemplate;

            public RelevantCoverInformation(CodeTemplate codeTemplate, IIoCoverBlockInfoAccessor blockInfoAccessor)
            {
                m_CodeTemplate = codeTemplate;
                m_BlockType = blockInfoAccessor.GetBlockType();
                IDiverseFModule currentModule = blockInfoAccessor.GetModule();
                m_CrcSeedSupported = currentModule.FCrcSeedSupported;
                m_HasQualifiers = currentModule.HasQualifiers;
                m_ChannelPassivationSetting = currentModule.ChannelPassivationSetting;
            }

            public override int GetHashCode()
            {
                // Each field's hash is multiplied by its own constant before the XOR, so equal
                // values in different fields do not cancel each other out. It must use exactly the
                // fields compared in Equals.
                return (m_CrcSeedSupported.GetHashCode() * 19997) ^ (m_HasQualifiers.GetHashCode() * 19867) ^ (m_ChannelPassivationSetting.GetHashCode() * 19541) ^ (m_BlockType.GetHashCode() * 19457) ^ (m_CodeTemplate.GetHashCode() * 18959);
            }

            public override bool Equals(object obj)
            {
                RelevantCoverInformation relevantCoverInformation = obj as RelevantCoverInformation;
                if (relevantCoverInformation == null)
                {
                    return false;
                }
                return relevantCoverInformation.m_CrcSeedSupported == m_CrcSeedSupported &&
                       relevantCoverInformation.m_HasQualifiers == m_HasQualifiers &&
                       relevantCoverInformation.m_ChannelPassivationSetting == m_ChannelPassivationSetting &&
                       relevantCoverInformation.m_BlockType == m_BlockType &&
                       relevantCoverInformation.m_CodeTemplate.Equals(m_CodeTemplate);
            }
        }
    }
}
