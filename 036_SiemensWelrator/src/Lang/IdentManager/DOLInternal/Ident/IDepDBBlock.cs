namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// The dep dbblock, as its users call it.
    /// </summary>
    public interface IDepDBBlock : Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock
    {
    }
}
