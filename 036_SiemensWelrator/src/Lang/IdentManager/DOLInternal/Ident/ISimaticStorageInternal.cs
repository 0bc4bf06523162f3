namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// The simatic storage internal, as its users call it.
    /// </summary>
    public interface ISimaticStorageInternal
    {
    }
}
