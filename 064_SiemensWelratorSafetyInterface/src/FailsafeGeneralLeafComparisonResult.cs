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
        SignaturesDifferent
    }
}
