namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    /// <summary>
    /// The symbol of a block as the network syntax check sees it.
    /// </summary>
    public interface IBlockSymbol
    {
    }
}
