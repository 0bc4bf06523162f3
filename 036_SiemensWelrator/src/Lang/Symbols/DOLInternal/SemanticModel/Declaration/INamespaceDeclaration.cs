namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration
{
    /// <summary>The declaration of a namespace in the semantic model; it holds other declarations and is no merge target.</summary>
    public interface INamespaceDeclaration : IScopeGivingDeclaration
    {
    }
}
