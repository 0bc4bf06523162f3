namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SyncDomainAssignment
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Finds the sync domain an IO device interface must join, and joins it.</summary>
    internal interface ISyncDomainAssignmentHelper
    {
        bool IsAssigned(ICoreObject ioConnector);

        string GetDeviceName(ICoreObject ioConnector);

        bool IsIoDeviceAssignedAndInSyncDomain(ICoreObject ioConnector);

        ICoreObject GetIoControllerSyncDomain(ICoreObject ioConnector);
    }
}
