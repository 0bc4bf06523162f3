namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.SymbolInformation {
    using System.Collections.Generic;

    public interface ISymbolParameterInformation {
        /// <returns>Returns the initialization code part corresponding to the parameter.</returns>
        string GetExpressionString();

        /// <summary>
        /// Positions are relative to the simpleName identifier, as ISymbolIdentPosition states.
        /// </summary>
        List<ISymbolIdentPosition> GetIdentPositions();
    }
}
