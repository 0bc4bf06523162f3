/*
 * Expands an access operand into DB number, area and offset operands, which come back through out
 * parameters alongside the sequence.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp {
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    public interface IPointerComponentsFor : IExpanderBase {
        ISequence Expand(out IOperand dbNr, out IOperand area, out IOperand offset, IOperand access, bool lStackCopyAllowed);
    }
}
