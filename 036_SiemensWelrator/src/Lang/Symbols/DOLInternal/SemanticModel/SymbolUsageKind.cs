namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>
    /// The symbol usage kind, as its users build and read it.
    /// </summary>
    public class SymbolUsageKind
    {
    }
}
