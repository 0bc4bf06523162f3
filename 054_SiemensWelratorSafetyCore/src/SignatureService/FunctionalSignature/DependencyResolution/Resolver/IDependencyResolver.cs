/*
 * Declares the per-element steps of dependency resolution: resolving children with help of an
 * IDependencyResolution, the element itself within its parent container, its in-outs, outputs and
 * inputs, and defining its signature contents.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

   internal interface IDependencyResolver
   {
      void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution);
      void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement);

      void ResolveInOuts(IFunctionalElement fElement);
      void ResolveOutputs(IFunctionalElement fElement);
      void ResolveInputs(IFunctionalElement fElement);

      void DefineSignatureContents(IFunctionalElement fElement);
   }
}
