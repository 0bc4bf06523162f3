/*
 * Entry plugin that gives the signature service its four OPC UA extensions: coded and plain
 * system-signature extensions, and plain and coded functional-signature extensions. Each property
 * yields one extension, created on first enumeration and cached in a field, so later enumerations
 * return the same instance. The factory passed in at construction feeds the plain system
 * extension, through its plain system signature factory, and both functional extensions. The coded
 * system extension needs nothing from it.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    internal class OpcUaProviderFunctionalSignatureExtensionPlugin : IFunctionalSignatureExtensionPlugin
    {
        private readonly IOpcUaProviderFunctionalSignatureFactory m_OpcUaFunctionalSignatureFactory;

        /// <summary>
        /// The four cache fields are null until their property is first enumerated.
        /// </summary>
        private ICodedSystemSignatureExtension m_CodedSystemSignatureExtension;
        private IPlainSystemSignatureExtension m_PlainSystemSignatureExtension;

        private IPlainFunctionalSignatureExtension m_PlainFunctionalSignatureExtension;
        private ICodedFunctionalSignatureExtension m_CodedFunctionalSignatureExtension;

        public OpcUaProviderFunctionalSignatureExtensionPlugin(IOpcUaProviderFunctionalSignatureFactory opcUaFunctionalSignatureFactory)
        {
            // Stored without a null check; it is first used when one of the three dependent
            // properties is enumerated.
            m_OpcUaFunctionalSignatureFactory = opcUaFunctionalSignatureFactory;
        }

        public IEnumerable<ICodedSystemSignatureExtension> CodedSystemSignatureExtensions
        {
            get { yield return m_CodedSystemSignatureExtension ?? (m_CodedSystemSignatureExtension = new OpcUaProviderCodedSystemSignatureExtension()); }
        }

        public IEnumerable<IPlainSystemSignatureExtension> PlainSystemSignatureExtensions
        {
            // Only this extension asks the factory for a plain system signature factory, and only
            // once, because the result is cached.
            get { yield return m_PlainSystemSignatureExtension ?? (m_PlainSystemSignatureExtension = new OpcUaProviderPlainSystemSignatureExtension(m_OpcUaFunctionalSignatureFactory.GetPlainOpcUaProviderSystemSignatureFactory())); }
        }

        public IEnumerable<IPlainFunctionalSignatureExtension> PlainFunctionalSignatureExtension
        {
            get { yield return m_PlainFunctionalSignatureExtension ?? (m_PlainFunctionalSignatureExtension = new OpcUaProviderPlainFunctionalSignatureExtension(m_OpcUaFunctionalSignatureFactory)); }
        }

        public IEnumerable<ICodedFunctionalSignatureExtension> CodedFunctionalSignatureExtension
        {
            get { yield return m_CodedFunctionalSignatureExtension ?? (m_CodedFunctionalSignatureExtension = new OpcUaProviderCodedFunctionalSignatureExtension(m_OpcUaFunctionalSignatureFactory)); }
        }

    }
}
