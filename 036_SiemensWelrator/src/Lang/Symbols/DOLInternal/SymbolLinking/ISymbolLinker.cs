namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking
{
    /// <summary>
    /// The symbol linker, as its users call it.
    /// </summary>
    public interface ISymbolLinker
    {
        /// <summary>Links the symbol's parts, seen from the namespace of the given parts, to a declaration that meets the condition.</summary>
        ISymbolResolution LinkSymbol(System.Collections.Generic.IEnumerable<string> namespaceParts, System.Collections.Generic.IEnumerable<string> symbolParts, ISymbolLinkerMatchCondition condition);

        /// <summary>Links the symbol's parts, with no namespace context, to a declaration that meets the condition.</summary>
        ISymbolResolution LinkSymbol(System.Collections.Generic.IEnumerable<string> symbolParts, ISymbolLinkerMatchCondition condition);
    }
}
