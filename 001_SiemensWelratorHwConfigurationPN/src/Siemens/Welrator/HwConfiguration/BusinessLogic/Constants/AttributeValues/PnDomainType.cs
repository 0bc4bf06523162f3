namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Domain Type attribute. The names callers use for one kind of domain share its value:
    /// a domain added under one of them is found under the others.</summary>
    public enum PnDomainType
    {
        None = 0,
        Undefined = 0,

        /// <summary>A sync domain (the PROFINET network's synchronization domain).</summary>
        DomainTypeSync = 1,
        Sync = 1,
        SyncDomain = 1,
        PnSyncDomain = 1,
        Synchronization = 1,
        SynchronizationDomain = 1,
        PnNetwork = 1,
        Horizon = 1,
        PROFINET = 1,

        /// <summary>A media redundancy (MRP) domain.</summary>
        DomainTypeMediaRedundancy = 2,
        MediaRedundancy = 2,
        MediaRedudancyDomain = 2,
        Mrp = 2,
        MRP = 2,
        MrpDomain = 2,
        MRPDomain = 2,
        PnMrpDomain = 2,
        MrpDomains = 2,
        RT = 2,

        /// <summary>An MRP interconnection domain.</summary>
        DomainType_MRPI = 3,
        MrpInterconnection = 3,
        MrpInterconnectionDomain = 3,
        MRPInterconnectionDomain = 3,
        MediaRedundancyInterconnection = 3,

        Device = 4,
        SetAsMedia = 5,
        DiscreteControl = 6,
        Isochron = 7,
        MasterDomain = 8,
        HwStructure = 9
    }
}
