namespace Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature
{
    /// <summary>
    /// Numeric values are explicit and may be stored, so existing members must keep their numbers.
    /// </summary>
    public enum MemoryLayoutSignatureMode
    {
        None = 0,
        TimeStampCompatible = 1,
        DerivedFrom = 2,
        Fingerprint = 3,
        FixedTimeStamp = 4,
        FingerprintExtended = 5
    }
}
