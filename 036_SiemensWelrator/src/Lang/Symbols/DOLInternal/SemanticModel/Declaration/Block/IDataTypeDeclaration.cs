namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Block
{
    /// <summary>The declaration of a user data type in the semantic model.</summary>
    public interface IDataTypeDeclaration : IDeclaration
    {
    }
}
