namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking
{
    /// <summary>
    /// The outcome of looking up a symbol by its namespace parts.
    /// </summary>
    public interface ISymbolResolution
    {
    }
}
