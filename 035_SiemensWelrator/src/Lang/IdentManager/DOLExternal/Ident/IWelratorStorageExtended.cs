namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The welrator storage extended, as its users call it.
    /// </summary>
    public interface IWelratorStorageExtended
    {
    }
}
