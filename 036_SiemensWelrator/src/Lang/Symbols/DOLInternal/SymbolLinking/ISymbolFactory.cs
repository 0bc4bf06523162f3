namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking
{
    /// <summary>
    /// The symbol factory, as its users call it.
    /// </summary>
    public interface ISymbolFactory
    {
    }
}
