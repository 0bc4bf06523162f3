namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration
{
    /// <summary>
    /// What a symbol resolves to when its name stands for more than one declaration; users treat it as not resolved.
    /// </summary>
    public interface IAmbiguousDeclaration : IDeclaration
    {
    }
}
