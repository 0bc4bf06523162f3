using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Type
{
    /// <summary>
    /// What changed in the symbols of one declaration data provider: the symbols added, removed and
    /// modified, handed to the subscribers of its change handling. A reset replaces all symbols
    /// instead of giving a delta.
    /// </summary>
    public class SymbolDataChangeInfo
    {
        public SymbolDataChangeInfo(Guid declarationDataProviderId, IEnumerable<SymbolData> addedSymbols,
            IEnumerable<SymbolData> removedSymbols, IEnumerable<SymbolData> modifiedSymbols, bool isReset = false)
        {
            DeclarationDataProviderId = declarationDataProviderId;
            AddedSymbols = addedSymbols;
            RemovedSymbols = removedSymbols;
            ModifiedSymbols = modifiedSymbols;
            IsReset = isReset;
        }

        public Guid DeclarationDataProviderId { get; }

        public IEnumerable<SymbolData> AddedSymbols { get; }

        public IEnumerable<SymbolData> RemovedSymbols { get; }

        public IEnumerable<SymbolData> ModifiedSymbols { get; }

        public bool IsReset { get; }
    }
}
