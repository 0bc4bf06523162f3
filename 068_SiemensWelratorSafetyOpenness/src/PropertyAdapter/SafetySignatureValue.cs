using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.Openness.PropertyAdapter
{
    /// <summary>
    /// Property adapter for collective signatures.
    /// </summary>
    internal class SafetySignatureValue : BaseOpennessPropertyAdapter<ulong>
    {
        /// <summary>
        /// The cached signature provider.
        /// </summary>
        private readonly IBlockSignatureExtractor m_BlockSignatureExtractor;

        /// <summary>
        /// The cached signature provider.
        /// </summary>
        private readonly ISafetyProgramSignatureExtractor m_ProgrammSignatureExtractor;

        /// <summary>
        /// Signature provider type.
        /// </summary>
        private readonly SafetySignatureType m_SafetySignatureType;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetySignatureValue"/> class.
        /// </summary>
        /// <param name="propertyOwner">The property owner.</param>
        /// <param name="safetySignatureType">The safety signature type.</param>
        internal SafetySignatureValue(object propertyOwner, SafetySignatureType safetySignatureType)
            : base(propertyOwner, "Siemens.Simatic.Safety.Openness.PropertyAdapter.SafetySignatureValue", true)
        {
            // This internal constructor leaves both extractors null, so GetPropertyValue throws
            // NullReferenceException for any known type unless a public constructor sets one.
            m_SafetySignatureType = safetySignatureType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetySignatureValue"/> class.
        /// </summary>
        /// <param name="propertyOwner">The property owner.</param>
        /// <param name="safetySignatureType">Type of the safety signature.</param>
        /// <param name="signatureProvider">Provider for the signature extraction.</param>
        /// <exception cref="ArgumentNullException">The specified object is null.</exception>
        public SafetySignatureValue(object propertyOwner, SafetySignatureType safetySignatureType, ISafetyProgramSignatureExtractor signatureProvider)
            : this(propertyOwner, safetySignatureType)
        {
            m_ProgrammSignatureExtractor = signatureProvider ?? throw new ArgumentNullException(nameof(signatureProvider));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetySignatureValue"/> class.
        /// </summary>
        /// <param name="propertyOwner">The property owner.</param>
        /// <param name="safetySignatureType">Type of the safety signature.</param>
        /// <param name="signatureProvider">Provider for the signature extraction.</param>
        /// <exception cref="ArgumentNullException">The specified object is null.</exception>
        public SafetySignatureValue(object propertyOwner, SafetySignatureType safetySignatureType, IBlockSignatureExtractor signatureProvider)
            : this(propertyOwner, safetySignatureType)
        {
            m_BlockSignatureExtractor = signatureProvider ?? throw new ArgumentNullException(nameof(signatureProvider));
        }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <returns>The property value.</returns>
        protected override ulong GetPropertyValue()
        {
            // A signature type not listed below returns 0 instead of throwing.
            ulong signature = 0;
            switch (m_SafetySignatureType)
            {
                // BlockOfflineSignature needs the block extractor, and every other case needs the
                // program extractor; a mismatched pairing fails with NullReferenceException when
                // the value is read.
                case SafetySignatureType.BlockOfflineSignature:
                    signature = m_BlockSignatureExtractor.GetFunctionalSignature();
                    break;
                case SafetySignatureType.CollectiveOfflineSignature:
                    signature = m_ProgrammSignatureExtractor.GetCollectiveFunctionalSignature();
                    break;
                case SafetySignatureType.SoftwareOfflineSignature:
                    signature = m_ProgrammSignatureExtractor.GetSoftwareFunctionalSignature();
                    break;
                case SafetySignatureType.HardwareOfflineSignature:
                    signature = m_ProgrammSignatureExtractor.GetHardwareFunctionalSignature();
                    break;
                case SafetySignatureType.CommunicationAddressOfflineSignature:
                    signature = m_ProgrammSignatureExtractor.GetCommunicationAddressFunctionalSignature();
                    break;
            }

            return signature;
        }
    }
}
