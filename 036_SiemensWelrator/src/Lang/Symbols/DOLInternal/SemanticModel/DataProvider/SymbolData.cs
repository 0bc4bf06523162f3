namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider
{
    /// <summary>
    /// The symbol data, as its users build and read it.
    /// </summary>
    public class SymbolData
    {
    }
}
