namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues
{
    /// <summary>The declaration of a named value (one value of a named value type) in the semantic model.</summary>
    public interface INamedValueDeclaration : IDeclaration
    {
        /// <summary>The named value type the value belongs to.</summary>
        INamedValueTypeDeclaration ParentScope { get; }
    }
}
