/*
 * Maps three OPC UA element types (root container, provider container and provider) each to its
 * own dependency resolver. Every resolver is built from the same three objects taken from the
 * context's BL factory: the functional element factory, the signature factory and the signature
 * part factory. The property is an iterator, so resolvers are created anew on each enumeration.
 * The context's BL factory is read at that moment, not when the plugin is constructed.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.DependencyResolution.Resolver;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.DependencyResolution.Resolver;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    internal class OpcUaProviderDependencyResolverMappingPlugin : IDependencyResolverMappingPlugin
    {
        private readonly IFunctionalSignatureExtensionContext m_FunctionalSignatureExtensionContext;

        public OpcUaProviderDependencyResolverMappingPlugin(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
        {
            // The context is required because every resolver below is built from objects it
            // provides.
            m_FunctionalSignatureExtensionContext = functionalSignatureExtensionContext ?? throw new System.ArgumentNullException(nameof(functionalSignatureExtensionContext));
        }

        /// <summary>
        /// Yields type and resolver pairs; a caller that stops enumerating early receives only the
        /// mappings yielded so far.
        /// </summary>
        public IEnumerable<System.Tuple<FunctionalElementType, IDependencyResolver>> DependencyResolverMappings
        {
            get
            {
                // Root container mapping. Its element factory comes from
                // GetFunctionalElementFactory, which in the base BL factory returns a cached
                // instance, so the three resolvers share it.
                yield return new System.Tuple<FunctionalElementType, IDependencyResolver>(
                    FunctionalElementType.OpcUaRootContainer,
                    new OpcUaRootContainerResolver(m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFunctionalElementFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignaturePartFactory()));

                // Provider container mapping, built from the same three factory calls.
                yield return new System.Tuple<FunctionalElementType, IDependencyResolver>(
                    FunctionalElementType.OpcUaProviderContainer,
                    new OpcUaProviderContainerResolver(m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFunctionalElementFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignaturePartFactory()));

                // Provider mapping; it completes the three levels of the hierarchy built by the BL
                // factory.
                yield return new System.Tuple<FunctionalElementType, IDependencyResolver>(
                    FunctionalElementType.OpcUaProvider,
                    new OpcUaProviderResolver(m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFunctionalElementFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignaturePartFactory()));
            }
        }
    }
}
