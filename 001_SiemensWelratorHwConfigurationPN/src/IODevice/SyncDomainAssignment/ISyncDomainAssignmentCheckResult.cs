namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SyncDomainAssignment
{
    /// <summary>Whether an IO device is in the sync domain of its IO controller, and the device's name for the message.</summary>
    public interface ISyncDomainAssignmentCheckResult
    {
        bool IsConsistent { get; }

        string IoDeviceName { get; }
    }
}
