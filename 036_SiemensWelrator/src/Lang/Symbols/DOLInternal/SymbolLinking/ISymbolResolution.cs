namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking
{
    /// <summary>
    /// The outcome of looking up a symbol by its namespace parts: the declaration the leading parts
    /// name (null where none matches) and the parts that follow it (a structure path in it).
    /// </summary>
    public interface ISymbolResolution
    {
        Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.IDeclaration Declaration { get; }

        System.Collections.Generic.IEnumerable<string> StructureParts { get; }
    }
}
