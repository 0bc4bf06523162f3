namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>What a look-up in the cache service found. Several callers name a hit differently.</summary>
    public enum CacheAccessCode
    {
        Okay,
        OK = Okay,
        Ok = Okay,
        Retrieved = Okay,
        Hit = Okay,
        IsContained = Okay,
        CacheEntryExists = Okay,

        /// <summary>The cache holds no entry for the object and key.</summary>
        NotAvailable,

        /// <summary>The cache holds nothing at all (e.g. after the configuration changed).</summary>
        CacheIsEmpty,

        /// <summary>The entry was there but had to be removed, so that it is computed again.</summary>
        CacheEntryRemovedToReset
    }
}
