namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking
{
    /// <summary>
    /// The symbol linker, as its users call it.
    /// </summary>
    public interface ISymbolLinker
    {
    }
}
