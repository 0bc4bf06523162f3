/*
 * Creates a named container functional element of a given GroupFEType under a parent container,
 * using the element factory the caller passes in.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;

   internal interface IContainerFunctionalElementCreator
   {
      IContainerFunctionalElement GetContainerFunctionalElement(GroupFEType groupFeType, IFunctionalElementFactory functionalElementFactory, string name, IContainerFunctionalElement parentContainerFunctionalElement);
   }
}
