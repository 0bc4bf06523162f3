namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The welrator storage, as its users call it.
    /// </summary>
    public interface IWelratorStorage
    {
    }
}
