/*
 * Generates expectations for one diverse F-module under a parent container element, the module
 * counterpart of the F-link generator.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

   internal interface IModuleStructureExpectationGenerator
   {
      void GenerateForModule(IContainerFunctionalElement parentElement, IDiverseFModule module);
   }
}
