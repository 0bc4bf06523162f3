/*
 * Maps one source element to the FunctionalElementType it represents.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

   internal interface IFunctionalElementDetection
   {
      FunctionalElementType DetectFunctionalElementType(ISourceElement sourceElement);
   }
}
