/*
 * Tries to turn an instruction block into operation calculation infos, the input that
 * ISystemCodeStructureBlockBuilder.AddStrucuredFunctionaBlocklElement takes.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
  interface ISystemCodeBlockStructureParser
  {
    bool TryGetFunctionalElementInfos(IInstructionBlock instructionBlock, out IEnumerable<ISystemCodeOperationCalculationInfo> systemCodeOperationFunctionalElementInfos);
  }
}
