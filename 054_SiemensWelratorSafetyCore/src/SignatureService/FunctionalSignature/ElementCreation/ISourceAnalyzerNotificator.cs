/*
 * Is notified when a program element tree has been created, along with the functional signature
 * extension context; the tree type matches ISourceAnalyzer's result.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;


namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  internal interface ISourceAnalyzerNotificator
  {
    void OnFunctionalElementTreeCreated(IFProgramFETree fProgramFeTree, IFunctionalSignatureExtensionContext functionalSignatureExtensionContext);
  }
}
