/*
 * Per-element resolver contract split into steps: children, the element itself within its parent,
 * in/outs, outputs, inputs, and defining its signature contents.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    internal interface IDependencyResolver
    {
        /// <summary>
        /// ResolveChildren receives the overall resolution service, so a resolver can hand children
        /// back to it rather than resolve them itself.
        /// </summary>
        void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution);
        void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement);
        void ResolveInOuts(IFunctionalElement fElement);
        void ResolveOutputs(IFunctionalElement fElement);
        void ResolveInputs(IFunctionalElement fElement);
        void DefineSignatureContents(IFunctionalElement fElement);
    }
}
