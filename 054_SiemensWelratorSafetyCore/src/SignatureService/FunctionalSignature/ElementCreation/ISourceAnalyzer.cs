/*
 * Analyzes and transforms source in one parameterless call and returns the resulting
 * IFProgramFETree.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  internal interface ISourceAnalyzer
  {
    IFProgramFETree AnalyzeAndTransformSource();
  }
}
