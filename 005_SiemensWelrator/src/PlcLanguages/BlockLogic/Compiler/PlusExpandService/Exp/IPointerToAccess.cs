/*
 * Expands an access operand and a granted length into a sequence that produces a native pointer,
 * controlled by the write, setType and lStackCopyAllowed flags.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp {
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    public interface IPointerToAccess : IExpanderBase {
        ISequence Expand(
            out INativeIdent pointer,
            IOperand access,
            IOperand grantedLength,
            bool write,
            bool setType,
            bool lStackCopyAllowed);
    }
}
