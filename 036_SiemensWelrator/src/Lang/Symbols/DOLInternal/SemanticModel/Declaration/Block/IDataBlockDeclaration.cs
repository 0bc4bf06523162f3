namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Block
{
    /// <summary>
    /// The declaration of a data block in the semantic model.
    /// </summary>
    public interface IDataBlockDeclaration : IBlockDeclaration
    {
    }
}
