namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.SymbolInformation {
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    public interface ISymbolIdentPosition {
        /// <returns>
        /// Returns the starting position relative to the position of the simpleName identifier.
        /// </returns>
        int GetPosition();

        /// <returns>
        /// Returns the relative length starting at the relative position returned via <see cref="ISymbolIdentPosition.GetPosition"/>.
        /// </returns>
        int GetLength();

        /// <returns>
        /// Returns the <see cref="IIdent"/> representing the <see cref="IConstant"/>
        /// with the name of the symbol which is located in the parameter declaration.
        /// </returns>
        IIdent GetIdent();
    }
}
