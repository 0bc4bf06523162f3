/*
 * Supplies the OPC UA provider's plugins to the plain functional-signature process. The injected
 * factory goes only to a source-analyzer notificator. The dependency-resolver and part-creation
 * mapping plugins are built from the extension context passed in on each call. Nothing is cached,
 * so each request yields a new object.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    internal class OpcUaProviderPlainFunctionalSignatureExtension : IPlainFunctionalSignatureExtension
    {
        /// <summary>
        /// Only passed on to the notificator; this class never calls it.
        /// </summary>
        private readonly IOpcUaProviderFunctionalSignatureFactory m_OpcUaFunctionalSignatureFactory;

        public OpcUaProviderPlainFunctionalSignatureExtension(IOpcUaProviderFunctionalSignatureFactory opcUaFunctionalSignatureFactory)
        {
            m_OpcUaFunctionalSignatureFactory = opcUaFunctionalSignatureFactory;
        }

        /// <summary>
        /// An iterator with one element: each enumeration builds a new notificator, so enumerating
        /// twice gives two distinct instances that share the same factory.
        /// </summary>
        public IEnumerable<ISourceAnalyzerNotificator> SourceAnalyzerNotificators
        {
            get
            {
                yield return new OpcUaProviderPlainSourceAnalyzerNotificator(m_OpcUaFunctionalSignatureFactory);
            }
        }


        /// <summary>
        /// The context is supplied per call, so each plugin is tied to the context it was requested
        /// with.
        /// </summary>
        public IDependencyResolverMappingPlugin GetDependencyResolverMappingsPlugin(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
        {
            return new OpcUaProviderDependencyResolverMappingPlugin(functionalSignatureExtensionContext);
        }

        public IFSignaturePartCreationMappingsPlugin GetFSignaturePartCreationMappingsPlugin(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
        {
            return new OpcUaProviderFSignaturePartCreationMappingsPlugin(functionalSignatureExtensionContext);
        }
    }
}
