/*
 * Returns a BaseFunctionalElement; the interface itself does not extend IFunctionalElement.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  interface IExtensionBasedFunctionalElement 
  {
    BaseFunctionalElement GetBaseFunctionalElement();
  }
}
