namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// The literal constant, as its users call it.
    /// </summary>
    public interface ILiteralConstant
    {
    }
}
