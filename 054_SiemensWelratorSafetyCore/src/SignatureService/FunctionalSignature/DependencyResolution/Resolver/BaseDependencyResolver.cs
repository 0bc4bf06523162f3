/*
 * Base for dependency resolvers: it stores three factories, rejecting null for each, and
 * implements every resolution step as an empty virtual method, so a derived resolver overrides
 * only the steps it needs.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    internal class BaseDependencyResolver : IDependencyResolver
    {
        /// <summary>
        /// Protected, so only derived resolvers can reach this factory, whereas the two signature
        /// factories are public.
        /// </summary>
        protected IFunctionalElementFactory FeFactory { get; }
        public IFSignatureFactory FSignatureFactory { get; }
        public IFSignaturePartFactory FSignaturePartFactory { get; }

        public BaseDependencyResolver(IFunctionalElementFactory feFactory,
                                      IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
        {
            // Arguments are checked in order, so the ArgumentNullException names the first null
            // parameter.
            if (feFactory == null)
                throw new ArgumentNullException(nameof(feFactory));
            if (fSignatureFactory == null)
                throw new ArgumentNullException(nameof(fSignatureFactory));
            if (fSignaturePartFactory == null)
                throw new ArgumentNullException(nameof(fSignaturePartFactory));

            FeFactory = feFactory;
            FSignatureFactory = fSignatureFactory;
            FSignaturePartFactory = fSignaturePartFactory;
        }

        /// <summary>
        /// A resolver that does not override this does nothing with the element's children.
        /// </summary>
        public virtual void ResolveChildren(IFunctionalElement fElement,
            IDependencyResolution dependencyResolution) { }

        /// <summary>
        /// This step receives the parent container as well as the element, but the base ignores
        /// both arguments.
        /// </summary>
        public virtual void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement) { }

        public virtual void ResolveInOuts(IFunctionalElement fElement) { }

        public virtual void ResolveOutputs(IFunctionalElement fElement) { }

        public virtual void ResolveInputs(IFunctionalElement fElement) { }

        /// <summary>
        /// Like every other step here, this is a no-op unless overridden.
        /// </summary>
        public virtual void DefineSignatureContents(IFunctionalElement fElement) { }
    }
}
