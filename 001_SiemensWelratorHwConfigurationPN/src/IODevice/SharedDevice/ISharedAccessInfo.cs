namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>
    /// Who has access to a module or submodule of a shared device: its shared assignment, the IO
    /// device connector it is assigned to, and what kind of shareable device it belongs to.
    /// </summary>
    internal interface ISharedAccessInfo
    {
        SharedIoAssignment AssignmentValue { get; }

        bool HasSharedAssignmentValue { get; }

        ICoreObject AssignedIODeviceConnector { get; }

        ICoreObject AssignedIODeviceConnectorViaLegacyArRelation { get; }

        bool HasDeviceItemToAssignedArRelationLegacy { get; }

        bool BelongsToIntegratedSharedCapableIODevice { get; }

        bool BelongsToIntegratedSharedCapableIDevice { get; }

        bool BelongsToIntegratedSharedCapableIDeviceDrive { get; }

        bool BelongsToIntegratedShareableDevice { get; }

        ISharedDeviceInfo SharedDeviceInfo { get; }

        SharedAccessResult ToSharedAccessResult();

        bool IsAssignedInsideProject(bool checkHasSharedAssignmentValue = false);

        bool IsAssignedOutsideProject();

        bool IsUnknownAssignment(bool checkHasSharedAssignmentValue = true);

        bool IsConnectedAssignment(bool checkHasSharedAssignmentValue = false);

        bool IsAssignedTo(ICoreObject scope, bool checkHasSharedAssignmentValue = false);
    }
}
