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
        InDetermination,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ConsistentFully = 7,
        ConsistentNotDownloaded = 8,
        CpuNotConnected = 9,
        FProgramPasswordSetOnline = 10,
        FailsafeDataUpgradeChanged = 11,
        FailsafeDataUpgradeFailed = 12,
        HardwareInconsistent = 13,
        InconsistentNotDownloaded = 14,
        Information = 15,
        Modified = 16,
        NotCheckedOnline = 17,
        OfflineDataNotDownloaded = 18,
        OfflineInconsistent = 19,
        OnlineInconsistent = 20,
        Outdated = 21,
        PasswordOutdated = 22,
        Pending = 23,
        PreAnalyzeConsistent = 24,
        PreAnalyzeConsistentWithFilters = 25,
        ReleaseCheckFailed = 26,
        SoftwareConsistentDataInconsistent = 27,
        SoftwareInconsistent = 28,
        Synchronized = 29,
        Uncompiled = 30,
        Warning = 31,
    }
}
