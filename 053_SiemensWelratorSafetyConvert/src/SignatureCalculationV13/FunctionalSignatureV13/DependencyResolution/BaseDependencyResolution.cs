/*
 * Resolves one functional element through a fixed sequence of resolver steps. The resolver for
 * each element is taken from the injected factory. Subclasses supply the entry point for a whole
 * tree and may intercept ResolveElement.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution
{
    internal abstract class BaseDependencyResolution : IDependencyResolution
    {
        public IDependencyResolverFactory DRFactory { get; }

        protected BaseDependencyResolution(IDependencyResolverFactory drFactory)
        {
            if (drFactory == null)
                throw new ArgumentNullException("drFactory");

            DRFactory = drFactory;
        }

        public abstract void ResolveDependencies(IFProgramFETree tree);

        /// <summary>
        /// Children are resolved before the element itself. This object is handed to the resolver
        /// so that child elements can be routed back through ResolveElement, including any subclass
        /// override of it. Signature contents are defined last, after inputs, in-outs and outputs.
        /// </summary>
        public virtual void ResolveElement(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            var dependencyResolver = DRFactory.GetDependencyResolver(fElement);
            dependencyResolver.ResolveChildren(fElement, this);
            dependencyResolver.ResolveSelf(parentFElement, fElement);
            dependencyResolver.ResolveInputs(fElement);
            dependencyResolver.ResolveInOuts(fElement);
            dependencyResolver.ResolveOutputs(fElement);
            dependencyResolver.DefineSignatureContents(fElement);
        }
    }
}
