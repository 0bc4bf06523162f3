/*
 * Gives extensions the FunctionalSignatureBlFactory and an optional source tree provider, with
 * HasSourceTreeProvider telling whether SourceTreeProvider is present.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface IFunctionalSignatureExtensionContext
  {
    IFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }
    bool HasSourceTreeProvider { get; }
    ISourceTreeProvider SourceTreeProvider { get; }
  }

}
