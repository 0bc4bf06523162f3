namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Compare State.
    /// </summary>
    public enum FailsafeCompareState
    {
        /// <summary>
        /// unknown - not used
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Both objects exist and has equal signatures and no equality check is made
        /// </summary>
        SignatureEqual,

        /// <summary>
        /// Both objects exist and have different signatures and no equality check is made
        /// </summary>
        SignatureDifferent,

        /// <summary>
        /// Object is only available in the offline project 
        /// </summary>
        OnlyOffline,

        /// <summary>
        /// Object is only available in the online PLC
        /// </summary>
        OnlyOnline,

        /// <summary>
        /// Both objects exist and were found to be equal without using the signature
        /// </summary>
        Equal,

        /// <summary>
        /// Both objects exist and no equality is made, for example because of the status "error"
        /// </summary>
        Different,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        BlockMissing_Online_And__Offline = 7,
        DifferenceOnlineOffline = 8,
        DifferenceOnlyOffline = 9,
        DifferenceOnlyOnline = 10,
        EqualContent = 11,
        EqualError = 12,
        EqualOnlineOffline = 13,
        ExistsOnlyInOffline = 14,
        ExistsOnlyInOnline = 15,
        IdentCompareDone = 16,
        IdentIdentical = 17,
        Identical = 18,
        Matching = 19,
        NotAvailable = 20,
        NotAvailableOnlineError = 21,
        NotCompared = 22,
        NotEqual = 23,
        OfflineOnly = 24,
        Ongoing = 25,
        OnlineCodeBlockWithoutSignature = 26,
        OnlineMissing = 27,
        OnlineOnly = 28,
        Same = 29,
        UNKNOWN = Unknown,
        Unchanged = 30,
        Unequal = 31,
        Uninitialized = 32,
    }
}
