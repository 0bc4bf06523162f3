namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp {
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    public interface ISetBoundsToNativePointer : IExpanderBase {
        /// <summary>
        /// Expander to set additional Variant Bounds for the given INativeIdent.
        /// </summary>
        /// <param name="ptrIdent">Pointer which is variant and whose Array aspects should be set.</param>
        /// <param name="dimensionsList">List of start and end indices</param>
        ISequence Expand(INativeIdent ptrIdent, IList<Tuple<int, int>> dimensionsList);
    }
}
