/*
 * Tells dependency resolution which resolver to use for each of three element types: root
 * container, consumer container and consumer. Each resolver gets the element factory, the
 * signature factory and the signature part factory, all reached through the
 * FunctionalSignatureBlFactory of the extension context. That matches the three tree levels built
 * by the consumer business logic factories.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.DependencyResolution.Resolver;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.DependencyResolution.Resolver;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal class OpcUaConsumerDependencyResolverMappingPlugin : IDependencyResolverMappingPlugin
    {
        private readonly IFunctionalSignatureExtensionContext m_FunctionalSignatureExtensionContext;

        public OpcUaConsumerDependencyResolverMappingPlugin(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
        {
            // Only the context is kept, not its factories, so the factories are looked up when the
            // mappings are enumerated rather than when the plugin is built.
            m_FunctionalSignatureExtensionContext = functionalSignatureExtensionContext ?? throw new ArgumentNullException(nameof(functionalSignatureExtensionContext));
        }

        /// <summary>
        /// An iterator: nothing is created until a caller enumerates. Each enumeration builds three
        /// new resolvers, in the order root container, consumer container, consumer, so enumerating
        /// twice gives different resolver objects.
        /// </summary>
        public IEnumerable<Tuple<FunctionalElementType, IDependencyResolver>> DependencyResolverMappings
        {
            get
            {
                // FunctionalSignatureBlFactory is read from the context anew for each of the three
                // factories. If the context returns a different factory on a later read, the
                // resolvers built after that use the new one.
                yield return new Tuple<FunctionalElementType, IDependencyResolver>(FunctionalElementType.OpcUaRootContainerFObject, new OpcUaRootContainerResolver(m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFunctionalElementFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignaturePartFactory()));
                yield return new Tuple<FunctionalElementType, IDependencyResolver>(FunctionalElementType.OpcUaConsumerContainerFObject, new OpcUaConsumerContainerResolver(m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFunctionalElementFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignaturePartFactory()));
                yield return new Tuple<FunctionalElementType, IDependencyResolver>(FunctionalElementType.OpcUaConsumerFObject, new OpcUaConsumerResolver(m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFunctionalElementFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory(), m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignaturePartFactory()));
            }
        }
    }
}
