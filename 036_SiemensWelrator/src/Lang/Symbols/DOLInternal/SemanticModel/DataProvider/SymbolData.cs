using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider
{
    /// <summary>
    /// The symbol data, as its users build and read it: the parts of a symbol's name and how the
    /// symbol is used.
    /// </summary>
    public class SymbolData
    {
        public SymbolData(IEnumerable<string> nameParts, SymbolUsageKind usageKind)
        {
            NameParts = nameParts;
            UsageKind = usageKind;
        }

        public IEnumerable<string> NameParts { get; }

        public SymbolUsageKind UsageKind { get; }
    }
}
