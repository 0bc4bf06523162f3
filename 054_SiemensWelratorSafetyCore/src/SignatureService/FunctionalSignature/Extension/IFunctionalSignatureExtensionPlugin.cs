/*
 * Bundles the four kinds of signature extension a plugin can contribute: coded and plain variants
 * for both system signatures and functional signatures, each as a sequence.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface IFunctionalSignatureExtensionPlugin
  {
    IEnumerable<ICodedSystemSignatureExtension> CodedSystemSignatureExtensions {get;}
    IEnumerable<IPlainSystemSignatureExtension> PlainSystemSignatureExtensions {get;}
    IEnumerable<IPlainFunctionalSignatureExtension> PlainFunctionalSignatureExtension {get;}
    IEnumerable<ICodedFunctionalSignatureExtension> CodedFunctionalSignatureExtension { get; }
  }
}
