namespace Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection
{
    /// <summary>
    /// Invalid is zero and Unknown is int.MaxValue, keeping real versions between them.
    /// </summary>
    public enum EncryptionModes
    {
        Invalid = 0,
        V1 = 1,
        V2 = 2,
        V3 = 3,
        Unknown = int.MaxValue
    }
}
