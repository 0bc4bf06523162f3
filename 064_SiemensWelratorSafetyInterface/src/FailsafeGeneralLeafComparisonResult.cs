namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// The failsafe general Leaf comparison result
    /// </summary>
    public enum FailsafeGeneralLeafComparisonResult
    {
        /// <summary>
        /// unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// No failsafe program in online
        /// </summary>
        OnlineNoFailsafe,

        /// <summary>
        /// No failsafe program in offline
        /// </summary>
        OfflineNoFailsafe,

        /// <summary>
        /// SignatureEqual or Equal
        /// </summary>
        Equal,

        /// <summary>
        /// Failsafe program is empty
        /// </summary>
        SignatureNotAvailable,

        /// <summary>
        /// Changed or Inconsistent
        /// </summary>
        NotConsistent,

        /// <summary>
        /// Compare.FCompareResultSignatureDifferent or Compare.FCompareResultDifferent 
        /// </summary>
        SignaturesDifferent,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AreEqual = 7,
        ConsistentInconsistent = 8,
        ConsistentNoOverallSignatureCalculated = 9,
        DependenciesChanged = 10,
        Discrepancy = 11,
        Identical = 12,
        NoFCpu = 13,
        NoOnlineConnection = 14,
        NoOnlineFCpu = 15,
        OfflineMoreRecentBothCpuDifferent = 16,
        OnlineChangedButSafetyLogicDifferent = 17,
        OnlineMoreRecentBothCpuDifferent = 18,
        SafetyLogicDifferent = 19,
    }
}
