/*
 * Exposes the source analyzer notificators that a coded functional signature extension
 * contributes, as a sequence.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface ICodedFunctionalSignatureExtension
  {
    IEnumerable<ISourceAnalyzerNotificator> SourceAnalyzerNotificators { get; }
  }
}
