/*
 * Looks up the IGroupRules that apply to one given instruction block.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
  interface ISystemBlockGroupRulesRepository
  {
    IGroupRules GetGroupRules(IInstructionBlock instructionBlock);
  }
}
