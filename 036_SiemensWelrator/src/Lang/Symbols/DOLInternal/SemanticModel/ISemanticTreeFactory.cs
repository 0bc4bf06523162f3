namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>
    /// The semantic tree factory, as its users call it.
    /// </summary>
    public interface ISemanticTreeFactory
    {
    }
}
