/*
 * Immutable record pairing a fully qualified name and an interface usage kind with their symbol
 * data; all three values are fixed at construction.
 */
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider
{
    internal class SymbolDataEntry
    {
        public string FullyQualifiedName { get; }

        public InterfaceUsageKind Kind { get; }

        public SymbolData Data { get; }

        public SymbolDataEntry(string fullyQualifiedName, InterfaceUsageKind kind, SymbolData data)
        {
            FullyQualifiedName = fullyQualifiedName;
            Kind = kind;
            Data = data;
        }
    }
}
