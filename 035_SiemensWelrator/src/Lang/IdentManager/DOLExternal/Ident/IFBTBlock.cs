namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The fbtblock, as its users call it.
    /// </summary>
    public interface IFBTBlock : ITypeOperand
    {
    }
}
