namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner
{
    /// <summary>
    /// Represents the PN IRT sync role of the corresponding <see cref="IDxInterfaceSubmoduleDomainObject"/>.
    /// </summary>
    internal enum PnIrtSyncRole : byte
    {
        /// <summary>
        /// Not for synchronization.
        /// </summary>
        NotSynchronized = 0,

        /// <summary>
        /// Sync master.
        /// </summary>
        SyncMaster = 1,

        /// <summary>
        /// Sync slave.
        /// </summary>
        SyncSlave = 2,

        /// <summary>
        /// Primary sync master.
        /// </summary>
        PrimarySyncMaster = 3,

        /// <summary>
        /// Secondary sync master.
        /// </summary>
        SecondarySyncMaster = 4,
    }
}
