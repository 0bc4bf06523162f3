/*
 * Returns, for one instruction block, a dictionary mapping MacroLookupIds to
 * SystemCodeOperationType values, describing which macro types it supports.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface ISystemSignatureSupportedMacroTypeProviderPlugin
  {
    IDictionary<MacroLookupIds, SystemCodeOperationType> TryGetSupportedMacrotypeMapping(IInstructionBlock instructionBlock);
  }
}
