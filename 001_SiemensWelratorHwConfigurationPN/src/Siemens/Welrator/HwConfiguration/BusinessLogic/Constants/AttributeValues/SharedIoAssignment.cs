namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Shared Io Assignment attribute.</summary>
    public enum SharedIoAssignment
    {
        None = 0,
        ALLOWED = 1,
        ASSIGNED = 2,
        Access = 3,
        Accessible = 4,
        Assigned = 5,
        CentralDeviceAssignment = 6,
        Disabled = 7,
        Enabled = 8,
        Extern = 9,
        External = 10,
        HeadModule = 11,
        IoDevice = 12,
        LOCAL_IO = 13,
        Local = 14,
        MODULE_IO = 15,
        NoAccess = 16,
        NotAssigned = 17,
        NotShared = 18,
        NotSharedAccess = 19,
        OpenSource = 20,
        Outside = 21,
        OutsideOfProject = 22,
        OwnedByCurrentIO = 23,
        PIAssignment = 24,
        Plc = 25,
        Shared = 26,
        SharedAccess = 27,
        Slot = 28,
        UnassignedLocal = 29,
        UsedBySharedDevice = 30,
        Yes = 31
    }
}
