namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>
    /// The business logic resolver, as its users call it.
    /// </summary>
    public interface IBusinessLogicResolver
    {
        /// <summary>The business logic object of type T behind the declaration; null when it has none of that type.</summary>
        T GetBusinessLogic<T>(Declaration.IDeclaration declaration) where T : class;
    }
}
