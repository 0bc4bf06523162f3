/*
 * Builds the dependency-resolver lookup for attributed source elements by filling the inherited
 * ResolverMappings with one resolver per functional element type. Each resolver is built from the
 * same three factories this class receives, and all of them share the TSource and TConn type
 * arguments. Several element types map to the same resolver class, but each registration creates
 * its own instance.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver.Factories
{
    /// <summary>
    /// TSource must be a class that is both a source element and a provider of TConn connections,
    /// so that every attributed resolver created here can be closed over the same pair of type
    /// arguments.
    /// </summary>
    internal class AttributedDependencyResolverFactory<TSource, TConn> : BaseDependencyResolverFactory
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// The three factories go to the base constructor and are read back through FeFactory,
        /// FSignatureFactory and FSignaturePartFactory when the resolvers are created in
        /// Initialize.
        /// </summary>
        public AttributedDependencyResolverFactory(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Registers one entry per functional element type, keyed by FunctionalElementType, so a
        /// lookup by type yields the resolver to use.
        /// </summary>
        protected override void Initialize()
        {
            // Runs the base setup before any entries are added here.
            base.Initialize();

            // Proxy objects get a resolver of their own, separate from the contact and call
            // resolvers below.
            ResolverMappings.Add(FunctionalElementType.ProxyObject, new AttributedProxyDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.TabOperand, new AttributedTabOperandDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            // InputLocal and InputRef share the input-contact resolver class, each with its own
            // instance.
            ResolverMappings.Add(FunctionalElementType.InputLocal, new AttributedInputContactDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.InputRef, new AttributedInputContactDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.DBReadAccess, new AttributedDBReadAccessDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.DBState, new AttributedDBStateDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            // InvokeBlock and InvokeLib share the call resolver class, while InvokeLibCommBlock on
            // the next entry gets a separate comm-block variant.
            ResolverMappings.Add(FunctionalElementType.InvokeBlock, new AttributedCallDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.InvokeLib, new AttributedCallDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.InvokeLibCommBlock, new AttributedCommBlockCallDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.Macro, new AttributedMacroDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.OutputLocal, new AttributedOutputContactDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.OutputRef, new AttributedOutputContactDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            // Neutral, Label and Jump elements each get their own resolver class.
            ResolverMappings.Add(FunctionalElementType.Neutral, new AttributedNeutralDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.Label, new AttributedLabelDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            ResolverMappings.Add(FunctionalElementType.Jump, new AttributedJumpDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
            // System block invocations use the coded-call resolver rather than the ordinary call
            // resolver used for InvokeBlock and InvokeLib.
            ResolverMappings.Add(FunctionalElementType.InvokeSystemBlock, new AttributedCodedCallDependencyResolver<TSource, TConn>(FeFactory, FSignatureFactory, FSignaturePartFactory));
        }
    }
}
