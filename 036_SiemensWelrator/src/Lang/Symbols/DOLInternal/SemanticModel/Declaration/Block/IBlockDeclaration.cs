namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Block
{
    /// <summary>The declaration of a block (code or data block) in the semantic model.</summary>
    public interface IBlockDeclaration : IDeclaration
    {
    }
}
