namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The obblock, as its users call it.
    /// </summary>
    public interface IOBBlock : ICodeBlockOperand
    {
    }
}
