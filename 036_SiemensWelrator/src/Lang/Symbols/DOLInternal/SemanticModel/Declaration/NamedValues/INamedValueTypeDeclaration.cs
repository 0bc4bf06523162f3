namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues
{
    /// <summary>The declaration of a named value type (a type whose values have names) in the semantic model.</summary>
    public interface INamedValueTypeDeclaration : IScopeGivingDeclaration
    {
        /// <summary>The type's name with its namespace.</summary>
        string FullyQualifiedName { get; }

        /// <summary>Whether the type is one of the system's (not declared by the user).</summary>
        bool IsSystemType { get; }
    }
}
