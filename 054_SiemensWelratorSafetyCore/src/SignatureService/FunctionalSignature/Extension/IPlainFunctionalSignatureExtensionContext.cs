/*
 * Adds a PlainFunctionalSignatureBlFactory to the members of the general functional signature
 * extension context.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface IPlainFunctionalSignatureExtensionContext : IFunctionalSignatureExtensionContext
  {
    IPlainFunctionalSignatureBlFactory PlainFunctionalSignatureBlFactory { get; }
  }

}
