using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on functional signature information
    /// </summary>
    [DataContract(Name = "FunctionalSignatureInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class FunctionalSignatureInformationStorage : FunctionalSignatureStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionalSignatureInformationStorage"/> class.
        /// </summary>
        /// <param name="referencesystemsignatureimpactdebugstring">the reference system signature impact debug string.</param>
        /// <param name="elementsignatureofblock">the element signature of block.</param>
        /// <param name="systemsignatureofblock">the system signature of block.</param>
        /// <param name="externalreferencessystemsignature">the external references system signature.</param>
        /// <param name="version">the version.</param>
        /// <param name="dedicatedreferences">the dedicated references.</param>
        internal FunctionalSignatureInformationStorage(string referencesystemsignatureimpactdebugstring, uint elementsignatureofblock, uint systemsignatureofblock,
            uint externalreferencessystemsignature, int version, FunctionalSignatureDedicatedReferencesStorageBase dedicatedreferences)
        {
            // Only the dedicated references object is checked. The debug string may be null and is
            // stored as passed.
            if (dedicatedreferences == null)
            {
                throw new ArgumentNullException("dedicatedreferences");
            }

            m_ReferenceSystemSignatureImpactDebugString = referencesystemsignatureimpactdebugstring;
            // The three signatures are unsigned 32-bit values and are stored verbatim. Zero is
            // kept as an ordinary value, with no special meaning given to it here.
            m_ElementSignatureOfBlock = elementsignatureofblock;
            m_SystemSignatureOfBlock = systemsignatureofblock;
            m_ExternalReferencesSystemSignature = externalreferencessystemsignature;
            // The version is stored as given, and no supported range is enforced. A negative
            // version is accepted.
            m_Version = version;
            // The dedicated references object is held by reference and serialized as a polymorphic
            // member. Its concrete type must be listed as a known type on its base class.
            m_DedicatedReferences = dedicatedreferences;
        }

        /// <summary>
        /// Gets the reference system signature impact debug string.
        /// </summary>
        /// <value>The reference system signature impact debug string.</value>
        public string ReferenceSystemSignatureImpactDebugString
        {
            get
            {
                // This may return null, because the constructor does not reject a null debug
                // string.
                return m_ReferenceSystemSignatureImpactDebugString;
            }
        }

        /// <summary>
        /// Gets the element signature of block.
        /// </summary>
        /// <value>The element signature of block.</value>
        public uint ElementSignatureOfBlock
        {
            get
            {
                return m_ElementSignatureOfBlock;
            }
        }

        /// <summary>
        /// Gets the system signature of block.
        /// </summary>
        /// <value>The system signature of block.</value>
        public uint SystemSignatureOfBlock
        {
            get
            {
                return m_SystemSignatureOfBlock;
            }
        }

        /// <summary>
        /// Gets the external references system signature.
        /// </summary>
        /// <value>The external references system signature.</value>
        public uint ExternalReferencesSystemSignature
        {
            get
            {
                return m_ExternalReferencesSystemSignature;
            }
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        public int Version
        {
            get
            {
                return m_Version;
            }
        }

        /// <summary>
        /// Gets the dedicated references.
        /// </summary>
        /// <value>The dedicated references.</value>
        public FunctionalSignatureDedicatedReferencesStorageBase DedicatedReferences
        {
            get
            {
                return m_DedicatedReferences;
            }
        }

        /// <summary>
        /// Accepts the specified dispatcher.
        /// </summary>
        /// <typeparam name="TIn">The type of the in.</typeparam>
        /// <typeparam name="TOut">The type of the out.</typeparam>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="data">The data.</param>
        /// <returns>The return value.</returns>
        public override TOut Accept<TIn, TOut>(IFunctionalSignatureDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            // The call goes to the functional-signature Visit overload.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The reference system signature impact debug string.
        /// </summary>
        [DataMember(Name="ReferenceSystemSignatureImpactDebugString")]
        private readonly string m_ReferenceSystemSignatureImpactDebugString;

        /// <summary>
        /// The element signature of block.
        /// </summary>
        [DataMember(Name="ElementSignatureOfBlock")]
        private readonly uint m_ElementSignatureOfBlock;

        /// <summary>
        /// The system signature of block.
        /// </summary>
        [DataMember(Name="SystemSignatureOfBlock")]
        private readonly uint m_SystemSignatureOfBlock;

        /// <summary>
        /// The external references system signature.
        /// </summary>
        [DataMember(Name="ExternalReferencesSystemSignature")]
        private readonly uint m_ExternalReferencesSystemSignature;

        /// <summary>
        /// The version.
        /// </summary>
        [DataMember(Name="Version")]
        private readonly int m_Version;

        /// <summary>
        /// The dedicated references.
        /// </summary>
        [DataMember(Name="DedicatedReferences")]
        private readonly FunctionalSignatureDedicatedReferencesStorageBase m_DedicatedReferences;
    }
}
