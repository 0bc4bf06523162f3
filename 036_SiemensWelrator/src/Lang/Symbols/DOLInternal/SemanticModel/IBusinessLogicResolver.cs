namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>
    /// The business logic resolver, as its users call it.
    /// </summary>
    public interface IBusinessLogicResolver
    {
    }
}
