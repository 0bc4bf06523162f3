namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// The dbblock internal, as its users call it.
    /// </summary>
    public interface IDBBlockInternal : DOLExternal.Ident.IDBBlock
    {
    }
}
