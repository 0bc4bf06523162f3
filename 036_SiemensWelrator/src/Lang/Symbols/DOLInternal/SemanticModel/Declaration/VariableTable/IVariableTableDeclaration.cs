namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.VariableTable
{
    /// <summary>The declaration of a variable (watch) table in the semantic model.</summary>
    public interface IVariableTableDeclaration : IDeclaration
    {
    }
}
