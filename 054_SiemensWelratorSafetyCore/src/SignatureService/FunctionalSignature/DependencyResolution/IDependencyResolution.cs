namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Interface.Trees.Plain;

   /// <summary>
   ///    Resolve Dependencies between functional elements
   /// </summary>
   internal interface IDependencyResolution
   {
      /// <summary>
      ///    Resolves dependencies in element tree
      /// </summary>
      void ResolveDependencies(IFProgramFETree tree);

      /// <summary>
      ///    Resolves the dependencies of a single element
      /// </summary>
      void ResolveElement(IContainerFunctionalElement parentFElement, IFunctionalElement fElement);
   }
}
