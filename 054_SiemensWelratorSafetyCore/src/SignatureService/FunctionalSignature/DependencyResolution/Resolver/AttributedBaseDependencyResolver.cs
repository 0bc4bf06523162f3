/*
 * Adapts the resolution steps of BaseDependencyResolver to functional elements that carry a source
 * of type TSource. Each public override checks whether the element is an
 * IAttributedFunctionalElement<TSource>. If it is, the override forwards the element to a matching
 * protected virtual hook; any other element is skipped silently. The hooks do nothing by default,
 * so a subclass overrides only the steps it needs.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using System;

    using Entities;
    using Entities.Factories;
    using Factories;
    using Calculation.SignatureParts.Factories;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    /// <summary>
    /// TSource must be a reference type that is both a source element and a holder of TConn
    /// connections. TConn appears only in that constraint here.
    /// </summary>
    internal abstract class AttributedBaseDependencyResolver<TSource, TConn> : BaseDependencyResolver
        where TSource : class, ISourceElement, ISourceElementConnections<TConn> 
    {
        /// <summary>
        /// Hands all three factories to the base resolver unchanged.
        /// </summary>
        protected AttributedBaseDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Only the parent is checked for null. A null fElement fails the type test below and
            // is ignored without an exception.
            if (parentFElement == null)
            {
                throw new ArgumentNullException("parentFElement");
            }

            if (fElement is IAttributedFunctionalElement<TSource> attrFElement)
            {
                // The parent must also be an ICodeBlockFunctionalElement. Any other container
                // causes an InvalidCastException, but only after fElement has passed the type
                // test.
                this.AttributedResolveSelf((ICodeBlockFunctionalElement)parentFElement, attrFElement);
            }
        }

        public override void ResolveInputs(IFunctionalElement fElement)
        {
            if (fElement is IAttributedFunctionalElement<TSource> attrFElement)
            {
                this.AttributedResolveInputs(attrFElement);
            }
        }

        public override void ResolveOutputs(IFunctionalElement fElement)
        {
            if (fElement is IAttributedFunctionalElement<TSource> attrFElement)
            {
                this.AttributedResolveOutputs(attrFElement);
            }
        }

        public override void ResolveInOuts(IFunctionalElement fElement)
        {
            // The in-out hook takes no argument, so the element only decides whether the hook
            // runs.
            if (fElement is IAttributedFunctionalElement<TSource>)
            {
                this.AttributedResolveInOuts();
            }
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            if (fElement is IAttributedFunctionalElement<TSource> attrFElement)
            {
                this.AttributedDefineSignatureContents(attrFElement);
            }
        }

        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual void AttributedResolveSelf(ICodeBlockFunctionalElement parentFElement, IAttributedFunctionalElement<TSource> fElement)
        {
        }

        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
        }

        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual void AttributedResolveInOuts()
        {
        }

        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual void AttributedResolveOutputs(IAttributedFunctionalElement<TSource> fElement)
        {
        }
        
        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
        }
    }
}
