namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp {
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    public interface ILocalPointerToConsecutiveMembers : IExpanderBase {
        /// <summary>
        /// Returns a sequence (and sets its result like pointer in parameter)
        /// for initializing the local pointer
        /// with the given first repeatable element.
        /// </summary>
        /// <returns>Sequence which adresses the first element.</returns>
        ISequence Expand(
            out INativeIdent pointer,
            bool write,
            IOperand firstOperand,
            int repeationFactor);
    }
}
