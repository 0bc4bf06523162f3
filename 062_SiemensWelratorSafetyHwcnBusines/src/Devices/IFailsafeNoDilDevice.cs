namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.Safety.F_AL.BL.Implementations;
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;

    /// <summary>
    /// Base interface for noDIL device
    /// </summary>
    public interface IFailsafeNoDilDevice : IFailsafeNoDilDeviceBase
    {
        /// <summary>
        /// Gets the rack number.
        /// </summary>
        /// <value>
        /// The rack number.
        /// </value>
        int RackNumber { get; }

        /// <summary>
        /// Gets the slot number.
        /// </summary>
        /// <value>
        /// The slot number.
        /// </value>
        int SlotNumber { get; }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        string DeviceType { get; }

        /// <summary>
        /// Gets the device MLFB.
        /// </summary>
        /// <value>
        /// The device MLFB.
        /// </value>
        string DeviceMLFB { get; }

        /// <summary>
        /// Gets the state of the address assignment (Assignable/Assigned/NotAssigned).
        /// </summary>
        /// <value>
        /// The state of the address assignment.
        /// </value>
        ModuleStatus AddressAssignmentState { get; }

        /// <summary>
        /// Gets the online state (ModuleProcessing/Fail/Applied).
        /// </summary>
        /// <value>
        /// The online state.
        /// </value>
        FailsafeNoDilOnlineState OnlineState { get; }

        /// <summary>
        /// Gets the online offline address comparison result.
        /// </summary>
        /// <value>
        /// The online offline address comparison.
        /// </value>
        IFailsafeNoDilOnlineOfflineAddressCompareResult OnlineOfflineAddressComparison { get;  }

        /// <summary>
        /// Gets the online offline FBaseId comparison.
        /// </summary>
        /// <value>
        /// The online offline FBaseId comparison.
        /// </value>
        IFailsafeNoDilOnlineOfflineFBaseIdCompareResult OnlineOfflineFBaseIdComparison { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IFailsafeNoDilDevice"/> is assigned shared devices.
        /// </summary>
        /// <value>
        ///   <c>true</c> if assigned shared devices; otherwise, <c>false</c>.
        /// </value>
        bool IsNotAssignedSharedDevice { get; }
    }
}
