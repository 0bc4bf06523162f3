/*
 * Adds functional elements for the code tree handed to
 * IScsSystemSignatureActualFactory.CreateDetermination.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface IScsSystemSignatureActualDetermination
   {
      void AddFunctionalElementsForCodeTree();
   }
}
