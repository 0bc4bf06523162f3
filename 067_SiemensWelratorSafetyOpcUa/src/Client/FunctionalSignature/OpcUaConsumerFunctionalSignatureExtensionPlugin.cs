/*
 * Groups four signature extensions: coded and plain system signature, and plain and coded
 * functional signature. Each property is an iterator that yields exactly one extension. That
 * extension is created on the first enumeration and cached in a field, so later enumerations yield
 * the same instance. Both functional signature extensions receive the factory given to the
 * constructor, while the plain system extension gets a newly created
 * OpcUaConsumerPlainSystemSignatureFactory.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    internal class OpcUaConsumerFunctionalSignatureExtensionPlugin : IFunctionalSignatureExtensionPlugin
    {
        /// <summary>
        /// Not checked for null here; it is passed on unchanged to both functional signature
        /// extensions.
        /// </summary>
        private readonly IOpcUaConsumerFunctionalSignatureFactory m_OpcUaFunctionalSignatureFactory;

        /// <summary>
        /// The four extension fields stay null until their property is first enumerated.
        /// </summary>
        private ICodedSystemSignatureExtension m_CodedSystemSignatureExtension;
        private IPlainSystemSignatureExtension m_PlainSystemSignatureExtension;
        private IPlainFunctionalSignatureExtension m_PlainFunctionalSignatureExtension;
        private ICodedFunctionalSignatureExtension m_CodedFunctionalSignatureExtension;

        public OpcUaConsumerFunctionalSignatureExtensionPlugin(IOpcUaConsumerFunctionalSignatureFactory opcUaFunctionalSignatureFactory)
        {
            m_OpcUaFunctionalSignatureFactory = opcUaFunctionalSignatureFactory;
        }
        public IEnumerable<ICodedSystemSignatureExtension> CodedSystemSignatureExtensions
        {
            get
            {
                // The cache is filled inside the iterator body, so merely reading the property
                // builds nothing until the result is enumerated.
                yield return m_CodedSystemSignatureExtension ?? (m_CodedSystemSignatureExtension = new OpcUaConsumerCodedSystemSignatureExtension());
            }
        }
        public IEnumerable<IPlainSystemSignatureExtension> PlainSystemSignatureExtensions
        {
            get
            {
                yield return m_PlainSystemSignatureExtension ?? (m_PlainSystemSignatureExtension = new OpcUaConsumerPlainSystemSignatureExtension(new OpcUaConsumerPlainSystemSignatureFactory()));
            }
        }

        public IEnumerable<IPlainFunctionalSignatureExtension> PlainFunctionalSignatureExtension
        {
            get
            {
                // The plain and coded functional extensions both hold the same
                // m_OpcUaFunctionalSignatureFactory instance.
                yield return m_PlainFunctionalSignatureExtension ?? (m_PlainFunctionalSignatureExtension = new OpcUaConsumerPlainFunctionalSignatureExtension(m_OpcUaFunctionalSignatureFactory));
            }
        }
        public IEnumerable<ICodedFunctionalSignatureExtension> CodedFunctionalSignatureExtension
        {
            get
            {
                yield return m_CodedFunctionalSignatureExtension ?? (m_CodedFunctionalSignatureExtension = new OpcUaConsumerCodedFunctionalSignatureExtension(m_OpcUaFunctionalSignatureFactory));
            }
        }
    }
}
