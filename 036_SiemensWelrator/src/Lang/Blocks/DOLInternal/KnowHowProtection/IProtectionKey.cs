namespace Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection
{
    /// <summary>
    /// The protection key, as its users call it.
    /// </summary>
    public interface IProtectionKey
    {
    }
}
