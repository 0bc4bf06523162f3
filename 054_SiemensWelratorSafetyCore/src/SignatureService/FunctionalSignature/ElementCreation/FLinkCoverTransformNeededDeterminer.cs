/*
 * Remembers which cover code contents have already been transformed, so the same cover is not
 * transformed twice. Each cover is keyed by its local code template, its communication's UDT name
 * and its direction. CoverAlreadyHandled builds that key and checks the set, and CoverFinished
 * adds it. Callers must call CoverFinished after a transform for later identical covers to be
 * skipped. The set belongs to the instance, so only covers seen by the same determiner are
 * recognized.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class FLinkCoverTransformNeededDeterminer : IFLinkCoverTransformNeededDeterminer
    {
        /// <summary>
        /// Creates a key for cover code contents (templates) and thus, prevents to start a transformation of the same cover twice
        /// </summary>
        private class RelevantCoverInformation
        {
            /// <summary>
            /// The UDT name and direction are copied from the accessor's communication at
            /// construction, so the key does not follow later changes to it.
            /// </summary>
            private readonly CodeTemplate m_CodeTemplate;
            private readonly string m_UdtName;
            private readonly Direction m_Direction;

            public RelevantCoverInformation(CodeTemplate codeTemplate, IFLinkCoverBlockInfoAccessor blockInfoAccessor)
            {
                m_CodeTemplate = codeTemplate;
                m_UdtName = blockInfoAccessor.GetCommunication().Udt.UdtName;
                m_Direction = blockInfoAccessor.GetCommunication().Direction;
            }

            public override int GetHashCode()
            {
                // Combines the three fields by multiplying their hashes by distinct primes and
                // XORing the results. Equal keys always use the same fields, so they hash alike.
                return m_Direction.GetHashCode()*19541 ^ m_UdtName.GetHashCode() * 19457 ^ m_CodeTemplate.GetHashCode() * 18959;
            }

            public override bool Equals(object obj)
            {
                var b = obj as RelevantCoverInformation;

                // Two keys are equal when direction and UDT name match by value and the templates
                // match through CodeTemplate.Equals.
                return b != null && b.m_Direction == m_Direction && b.m_UdtName == m_UdtName &&
                       b.m_CodeTemplate.Equals(m_CodeTemplate);
            }
        }

        /// <summary>
        /// Filled only by CoverFinished and never cleared, so it grows with each distinct cover.
        /// </summary>
        private readonly HashSet<RelevantCoverInformation> m_HandledCoverBlocks = new HashSet<RelevantCoverInformation>();
        
        public bool CoverAlreadyHandled(IFLinkCoverBlockInfoAccessor coverBlockInfoAccessor)
        {
            // A fresh key is built on each call; lookup relies on the value equality defined
            // above, not on reference identity.
            var relevantCoverInformation = new RelevantCoverInformation(coverBlockInfoAccessor.LocalCodeContent, coverBlockInfoAccessor);

            return m_HandledCoverBlocks.Contains(relevantCoverInformation);
        }

        public void CoverFinished(IFLinkCoverBlockInfoAccessor coverBlockInfoAccessor)
        {
            var relevantCoverInformation = new RelevantCoverInformation(coverBlockInfoAccessor.LocalCodeContent, coverBlockInfoAccessor);
            m_HandledCoverBlocks.Add(relevantCoverInformation);
        }
    }
}
