namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice._Interfaces
{
    /// <summary>Which shared-device services a device uses, by its PnIoSharedAssignmentProvider attribute: devices with one head module or with several.</summary>
    public enum SharedAssignmentProvider
    {
        OneHeadModule = 0,
        MoreHeadModules = 1
    }
}
