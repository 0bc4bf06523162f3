namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp {
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using DOLInternalWorkflow = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

    public interface ICommonAccess : IExpanderBase {
        /// <param name="expandedOperand">the created operand</param>
        /// <param name="toBeExpanded">the operand which is expanded</param>
        /// <param name="callback">if the toBeExpanded operand contains the index operand for a variant operand,
        /// the callback is invoked (if not null) with the operands after the creation of a the expanded operands</param>
        /// <param name="write">true, if the returned sequence is part of a write access, false otherwise</param>
        ISequence Expand(
            out IOperand expandedOperand, 
            IOperand toBeExpanded,
            IIndirectAccessExpandCallback callback,
            bool write = true);

        ISequence Expand(
            out IOperand expandedOperand,
            IOperand toBeExpanded,
            bool write = true);
    }
}
