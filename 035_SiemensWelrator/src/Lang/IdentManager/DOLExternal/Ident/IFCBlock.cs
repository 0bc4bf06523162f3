namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The fcblock, as its users call it.
    /// </summary>
    public interface IFCBlock : ICodeBlockOperand
    {
    }
}
