/*
 * Hook passed to ICommonAccess.Expand for operands holding a variant index; OnIndex receives the
 * result, source and outer operands and returns plus statements.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp {
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    public interface IIndirectAccessExpandCallback {
        /// <param name="outerOperand">the operand which contains the indirect access</param>
        IEnumerable<IPlusStatement> OnIndex(
            IOperand resultOperand,
            IOperand srcOperand,
            IOperand outerOperand);
    }
}
