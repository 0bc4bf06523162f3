namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Type
{
    /// <summary>
    /// The symbol data change info, as its users build and read it.
    /// </summary>
    public class SymbolDataChangeInfo
    {
    }
}
