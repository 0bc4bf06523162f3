namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.SymbolInformation {
    public interface ISymbolFunctionInformation {
        /// <summary>
        /// Valid positions start at 0 and stay below GetCount.
        /// </summary>
        ISymbolParameterInformation GetParameter(int position);

        /// <summary>
        /// Returns the number of <see cref="ISymbolParameterInformation"/> for this <see cref="GetParameter"/> for this function.
        /// </summary>
        int GetCount();
    }
}
