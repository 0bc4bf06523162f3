namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Type
{
    /// <summary>
    /// The domain entity access, as its users call it.
    /// </summary>
    public interface IDomainEntityAccess
    {
    }
}
