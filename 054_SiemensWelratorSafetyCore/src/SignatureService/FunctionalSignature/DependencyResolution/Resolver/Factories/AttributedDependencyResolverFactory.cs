/*
 * Extends the base resolver table with resolvers for the element types of the attributed source
 * model: proxies, tab operands, contacts, DB accesses, calls, macros, neutral elements, labels and
 * jumps. The table is built lazily. The base ResolverMappings getter calls the overridden
 * Initialize on first use, which fills the base entries and plugin mappings and then appends
 * these. Each resolver is created once and reused for every element of its type.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Source;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver.Factories
{
    /// <summary>
    ///   A dependency resolver factory, which returns the corresponding specific dependency resolver,
    ///   using the CodeBlock-SourcElement model.
    /// </summary>
    internal class AttributedDependencyResolverFactory<TSource, TConn> : BaseDependencyResolverFactory 
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// All arguments go straight to the base constructor, which rejects null for each of them.
        /// </summary>
        public AttributedDependencyResolverFactory(IFunctionalElementFactory feFactory,
            IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory, IFailsafeDevSetting devSetting, IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory, devSetting, extensionPlugins)
        {
        }

        protected override void Initialize()
        {
            // base.Initialize must run first because it assigns the backing dictionary, so the
            // ResolverMappings reads below find it set. Reading ResolverMappings before that would
            // see null and call this Initialize again without end.
            base.Initialize();

            // Add throws ArgumentException when the key is already present. If an extension plugin
            // mapped one of these types during base.Initialize, this step fails, so plugin
            // mappings can replace only the base entries and not these.
            ResolverMappings.Add(FunctionalElementType.ProxyObject, new AttributedProxyDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.TabOperand, new AttributedTabOperandDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            // InputLocal and InputRef get separate instances of the same resolver type, as do the
            // invoke and output pairs below.
            ResolverMappings.Add(FunctionalElementType.InputLocal, new AttributedInputContactDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.InputRef, new AttributedInputContactDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.DBReadAccess, new AttributedDBReadAccessDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.DBState, new AttributedDBStateDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.InvokeBlock, new AttributedCallDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.InvokeLib, new AttributedCallDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            // InvokeLibCommBlock gets a comm-block specific call resolver, while InvokeBlock and
            // InvokeLib above use the general call resolver type.
            ResolverMappings.Add(FunctionalElementType.InvokeLibCommBlock, new AttributedCommBlockCallDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.Macro, new AttributedMacroDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.OutputLocal, new AttributedOutputContactDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.OutputRef, new AttributedOutputContactDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.Neutral, new AttributedNeutralDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.Label, new AttributedLabelDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.Jump, new AttributedJumpDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
            // System block calls use the coded call resolver rather than the general call
            // resolver.
            ResolverMappings.Add(FunctionalElementType.InvokeSystemBlock, new AttributedCodedCallDependencyResolver<TSource, TConn>(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory));
        }
    }
}
