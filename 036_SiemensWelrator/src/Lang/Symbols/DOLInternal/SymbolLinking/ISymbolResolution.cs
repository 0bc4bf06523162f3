namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking
{
    /// <summary>
    /// The outcome of looking up a symbol by its namespace parts.
    /// </summary>
    public interface ISymbolResolution
    {
        /// <summary>The declaration the symbol was linked to; null where none matched.</summary>
        SemanticModel.Declaration.IDeclaration Declaration { get; }

        /// <summary>The names of the path below the declaration (a structure's members); empty where the symbol names the whole declaration.</summary>
        System.Collections.Generic.IList<string> StructureParts { get; }
    }
}
