/*
 * Tells whether a given F data block is accessed as part of the system concept.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Interface.FOM;

   internal interface IFunctionalSignatureSystemConcept
   {
      bool IsAccessToSystemConcept(IFDataBlock dataBlock);
   }
}
