namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Domain Type attribute.</summary>
    public enum PnDomainType
    {
        None = 0,
        Undefined = 0,
        Device = 1,
        DomainTypeMediaRedundancy = 2,
        DomainTypeSync = 3,
        DomainType_MRPI = 4,
        Horizon = 5,
        MRPDomain = 6,
        MRPInterconnectionDomain = 7,
        MediaRedudancyDomain = 8,
        Mrp = 9,
        MrpDomain = 10,
        MrpInterconnection = 11,
        MrpInterconnectionDomain = 12,
        PROFINET = 13,
        PnMrpDomain = 14,
        PnSyncDomain = 15,
        RT = 16,
        SetAsMedia = 17,
        SyncDomain = 18
    }
}
