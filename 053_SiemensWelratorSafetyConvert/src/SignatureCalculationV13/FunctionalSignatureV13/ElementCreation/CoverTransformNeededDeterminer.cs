/*
 * Remembers which cover blocks have already been transformed, so that equivalent covers are
 * handled only once per instance. A cover is identified by the generator's LocalCodeContent
 * template together with the block type, FCrcSeedSupported, HasQualifiers and
 * ChannelPassivationSetting of its module. Two covers on different modules with equal values
 * therefore count as the same. Callers are expected to query CoverAlreadyHandled and call
 * CoverFinished once a cover is done. The state lives in one HashSet and is never cleared.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Provides methods to check and give info about the sources and instances
    /// which were allready transformed.
    /// </summary>
    internal class CoverTransformNeededDeterminer : ICoverTransformNeededDeterminer
    {
        #region Public methods
        public bool CoverAlreadyHandled(ICodeExpectationGenerator codedExpectationGenerator, ICoverBlockInfoAccessor coverBlockInfoAccessor)
        {
            // Builds a fresh key and relies on value equality, not on the accessor instance.
            return  m_HandledCoverBlocks.Contains(new RelevantCoverInformation(codedExpectationGenerator.LocalCodeContent, coverBlockInfoAccessor));
        }

        public void CoverFinished(ICodeExpectationGenerator codedExpectationGenerator, ICoverBlockInfoAccessor coverBlockInfoAccessor)
        {
            // Adding an equal key again leaves the set unchanged.
            m_HandledCoverBlocks.Add(new RelevantCoverInformation(codedExpectationGenerator.LocalCodeContent, coverBlockInfoAccessor));
        }
        #endregion

        #region Data members
        private readonly HashSet<RelevantCoverInformation> m_HandledCoverBlocks = new HashSet<RelevantCoverInformation>();
        #endregion


        #region Private classes
        /// <summary>
        /// Value key whose equality deliberately ignores module identity. Any field added to Equals
        /// must also be added to GetHashCode.
        /// </summary>
        private class RelevantCoverInformation
        {
            #region Constructor
            public RelevantCoverInformation(CodeTemplate codeTemplate, ICoverBlockInfoAccessor blockInfoAccessor)
            {
                m_CodeTemplate = codeTemplate;
                // The values are copied at construction, so later changes to the module do not
                // affect a stored key.
                m_BlockType = blockInfoAccessor.GetBlockType();
                var module = blockInfoAccessor.GetModule();
                m_CrcSeedSupported = module.FCrcSeedSupported;
                m_HasQualifiers = module.HasQualifiers;
                m_ChannelPassivationSetting = module.ChannelPassivationSetting;
            }
            #endregion

            #region Overrides
            public override int GetHashCode()
            {
                // Each field's hash is multiplied by a distinct prime and the products are
                // combined with XOR, since multiplication binds tighter than ^. Boolean hashes are
                // 1 or 0, so with seed support true and qualifiers false the first two terms are
                // 19997 and 0.
                return m_CrcSeedSupported.GetHashCode() * 19997 ^
                       m_HasQualifiers.GetHashCode() * 19867 ^
                       m_ChannelPassivationSetting.GetHashCode() * 19541 ^
                       m_BlockType.GetHashCode() * 19457 ^
                       m_CodeTemplate.GetHashCode() * 18959;
            }

            public override bool Equals(object obj)
            {
                RelevantCoverInformation other = obj as RelevantCoverInformation;
                if (other == null)
                {
                    return false;
                }

                // The template comparison relies on CodeTemplate's Equals agreeing with its
                // GetHashCode.
                return other.m_CrcSeedSupported == m_CrcSeedSupported &&
                       other.m_HasQualifiers == m_HasQualifiers &&
                       other.m_ChannelPassivationSetting == m_ChannelPassivationSetting &&
                       other.m_BlockType == m_BlockType &&
                       other.m_CodeTemplate.Equals(m_CodeTemplate);
            }
            #endregion

            #region Data members
            private readonly bool m_CrcSeedSupported;
            private readonly bool m_HasQualifiers;
            private readonly int m_ChannelPassivationSetting;
            private readonly BlockType m_BlockType;
            private readonly CodeTemplate m_CodeTemplate;
            #endregion
        }
        #endregion
    }
}
