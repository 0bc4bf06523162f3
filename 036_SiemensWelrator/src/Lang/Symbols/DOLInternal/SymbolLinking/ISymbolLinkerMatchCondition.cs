namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking
{
    /// <summary>
    /// The condition by which a symbol linker matches declarations (e.g. by declaration kind).
    /// </summary>
    public interface ISymbolLinkerMatchCondition
    {
    }
}
