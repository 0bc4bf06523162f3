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
        FingerprintExtended = 5,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Derived = 6,
        Nonvolatile = 7,
        OptimizedInterface = 8,
        Standard = 9,
        Strict = 10,
        SystemEmpty = 11,
        Unknown = 12,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Default = 13,
        Manual = 14,
    }
}
