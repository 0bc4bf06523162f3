/*
 * Generates expectations for one F-link communication under a parent container element, for a
 * given safety system version.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Interface.FOM;

   internal interface IFLinkStructureExpectationGenerator
   {
      void GenerateForFLinkCommunication(IContainerFunctionalElement parentElement, IFCommunication communication, string safetySystemVersion);
   }
}
