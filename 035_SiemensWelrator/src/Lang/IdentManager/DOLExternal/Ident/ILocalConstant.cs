namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// A constant declared in a block interface, as the ident manager's external view names it
    /// (the internal view, DOLInternal.Ident.ILocalConstant, also gives its member).
    /// </summary>
    public interface ILocalConstant : IConstant
    {
    }
}
