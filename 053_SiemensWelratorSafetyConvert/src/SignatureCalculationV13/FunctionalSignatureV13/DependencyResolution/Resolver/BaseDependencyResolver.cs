/*
 * Provides a resolver whose six resolution hooks all do nothing. It holds the three factories that
 * subclasses use when they override the hooks they need. The hooks are called in the order fixed
 * by BaseDependencyResolution.ResolveElement: children, self, inputs, in-outs, outputs, then
 * signature contents.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    internal class BaseDependencyResolver : IDependencyResolver
    {
        protected IFunctionalElementFactory FeFactory { get; }

        public IFSignatureFactory FSignatureFactory { get; }

        public IFSignaturePartFactory FSignaturePartFactory { get; }

        /// <summary>
        /// Each factory is required. A null argument throws ArgumentNullException naming that
        /// parameter, before any property is assigned.
        /// </summary>
        public BaseDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory,
            IFSignaturePartFactory fSignaturePartFactory)
        {
            if (feFactory == null)
                throw new ArgumentNullException("feFactory");

            if (fSignatureFactory == null)
                throw new ArgumentNullException("fSignatureFactory");

            if (fSignaturePartFactory == null)
                throw new ArgumentNullException("fSignaturePartFactory");

            FeFactory = feFactory;
            FSignatureFactory = fSignatureFactory;
            FSignaturePartFactory = fSignaturePartFactory;
        }

        #region IDependencyResolver Members

        /// <summary>
        /// Empty by default, so an element handled by this class gets no child resolution unless a
        /// subclass overrides it.
        /// </summary>
        public virtual void ResolveChildren(IFunctionalElement fElement,
            IDependencyResolution dependencyResolution)
        {
        }

        public virtual void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
        }

        public virtual void ResolveInOuts(IFunctionalElement fElement)
        {
        }

        public virtual void ResolveOutputs(IFunctionalElement fElement)
        {
        }

        public virtual void ResolveInputs(IFunctionalElement fElement)
        {
        }

        /// <summary>
        /// Runs last in the sequence, so an override can rely on the input, in-out and output steps
        /// having already run for this element.
        /// </summary>
        public virtual void DefineSignatureContents(IFunctionalElement fElement)
        {
        }

        #endregion
    }
}
