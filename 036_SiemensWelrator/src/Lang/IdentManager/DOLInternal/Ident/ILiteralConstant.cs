namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// The literal constant, as its users call it; like the global and local constants, a constant.
    /// </summary>
    public interface ILiteralConstant : IConstantInternal
    {
    }
}
