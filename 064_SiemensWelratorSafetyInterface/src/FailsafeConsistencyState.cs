namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Represents the state in which check consistency have returned
    /// </summary>
    public enum FailsafeConsistencyState
    {
        /// <summary>
        /// not specified - not used
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The safety program was changed
        /// </summary>
        Changed,

        /// <summary>
        /// The safety program is inconsistent
        /// </summary>
        Inconsistent,

        /// <summary>
        /// The safety program is consistent
        /// </summary>
        Consistent,

        /// <summary>
        /// The safety program is consistent, no password is available
        /// </summary>
        ConsistentNoPassword,

        /// <summary>
        /// No online connection 
        /// </summary>
        NoOnlineConnection,

        /// <summary>
        /// The state is being determined
        /// </summary>
        InDetermination
    }
}
