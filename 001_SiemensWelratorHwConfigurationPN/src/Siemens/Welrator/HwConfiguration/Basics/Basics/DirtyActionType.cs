namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>What kind of change made a sync domain's frame data dirty (see AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain).</summary>
    public enum DirtyActionType
    {
        Default,
        Change,
        ChangeAttribute,
        ModifyingMasterObject,
        AllChangesOnCoreObjectBehaviorProperty,
        RT_CLASS2_DATA_CHANGED
    }
}
