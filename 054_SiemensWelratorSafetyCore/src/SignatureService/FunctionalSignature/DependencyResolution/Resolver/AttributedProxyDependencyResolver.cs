/*
 * Handles proxy objects of the attributed source model; the attributed factory registers it for
 * FunctionalElementType.ProxyObject. It overrides nothing, so every resolution and content step is
 * whatever AttributedBaseDependencyResolver does by default.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Source;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.ProxyObject;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>Resolves the dependencies for proxies.</summary>
    /// <remarks>
    ///   Used for FBD and LAD
    ///     proxy objects
    ///   Not used for BRIVOBEX, BoolNum
    ///   Source: CodeBlocks
    ///   Has no inputs and has no outputs.
    /// </remarks>
    internal class AttributedProxyDependencyResolver<TSource, TConn> : AttributedBaseDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// The three factories are passed on unchanged, and the class keeps no state of its own.
        /// </summary>
        public AttributedProxyDependencyResolver(IFunctionalElementFactory feFactory,
            IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }
    }
}
