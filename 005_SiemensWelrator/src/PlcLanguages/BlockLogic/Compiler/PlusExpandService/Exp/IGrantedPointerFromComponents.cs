/*
 * Builds a sequence from DB number, area, offset and granted-length operands, returning the
 * resulting native pointer through an out parameter.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp {
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    public interface IGrantedPointerFromComponents : IExpanderBase {
        ISequence Expand(out INativeIdent pointer, IOperand dbNr, IOperand area, IOperand offset, IOperand grantedLength, bool write = true);
    }
}
