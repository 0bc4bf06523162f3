namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider
{
    /// <summary>
    /// The symbol data provider, as its users call it.
    /// </summary>
    public interface ISymbolDataProvider
    {
    }
}
