/*
 * Decides for each instruction block whether it is relevant, returning a plain bool.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  internal interface ISystemCodeBlockFilter
  {
    bool IsRelevantBlock(IInstructionBlock instructionBlock);
  }
}
