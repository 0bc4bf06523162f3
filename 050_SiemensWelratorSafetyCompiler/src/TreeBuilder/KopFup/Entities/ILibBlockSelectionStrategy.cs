/*
 * CanSelect tests an instruction; Select returns an F block from the source and destination type
 * classes, that instruction and the F CPU.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities {
  internal interface ILibBlockSelectionStrategy {
    bool CanSelect(IInstruction instructionReference);
    IFBlock Select(TypeClass sourceType, TypeClass destinationType, IInstruction instructionReference, IFCpu fCpu);
  }
}
