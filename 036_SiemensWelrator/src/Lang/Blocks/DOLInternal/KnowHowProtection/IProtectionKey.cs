namespace Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection
{
    /// <summary>
    /// The protection key, as its users call it: the key data of a protected block (mode,
    /// initialization vector, salt and password hash) that is stored with the block; the key
    /// itself stays with the protection service that made it.
    /// </summary>
    public interface IProtectionKey : IKeyInfo
    {
    }
}
