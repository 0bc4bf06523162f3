namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;

    /// <summary>
    /// Represents a nodil module.
    /// </summary>
    public interface IFailsafeNoDilModule : IFailsafeNoDilDevice
    {
        /// <summary>
        /// Gets the failsafe base id.
        /// </summary>
        /// <value>
        /// The failsafe base id.
        /// </value>
        long FailsafeBaseId { get; }

        /// <summary>
        /// Gets the failsafe destination address.
        /// </summary>
        /// <value>
        /// The failsafe destination address.
        /// </value>
        ushort FailsafeDestinationAddress { get; }

        /// <summary>
        /// Gets the failsafe source address.
        /// </summary>
        /// <value>
        /// The failsafe source address.
        /// </value>
        ushort FailsafeSourceAddress { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is fail safe capable Module.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is fail safe capable Module; otherwise, <c>false</c>.
        /// </value>
        bool IsFailsafeCapableModule { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is identification capable module.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is IDB capable module; otherwise, <c>false</c>.
        /// </value>
        bool IsIDBCapableModule { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is assignment capable module.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is assignment capable module; otherwise, <c>false</c>.
        /// </value>
        bool IsAssignmentCapableModule { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is failsafe base id capable Module.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is failsafe base id capable Module; otherwise, <c>false</c>.
        /// </value>
        bool IsFailsafeBaseIdCapableModule { get; }

        /// <summary>
        /// Gets a value indicating whether this instance FBase identifier is 1990
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is fail safe base identifier 1990; otherwise, <c>false</c>.
        /// </value>
        bool IsFailsafeBaseId1990 { get; }

        /// <summary>
        /// Defines the module type
        /// </summary>
        ModuleFamily ModuleType { get; }

        /// <summary>
        /// Returns the Headmodule of the module.
        /// </summary>
        IFailsafeNoDilHeadModule ParentModule { get; }

        /// <summary>
        /// Identifies the device.
        /// </summary>
        /// <returns> 
        /// Return TRUE if the operation was successful. Otherwise FALSE.
        /// </returns>
        bool IdentifyDevice();

        /// <summary>
        /// Verifies the device identification.
        /// </summary>
        /// <param name="updateForChangedModuleCount">The update for changed module count.</param>
        /// <returns> 
        /// Return TRUE if the operation was successful. Otherwise FALSE.
        /// </returns>
        bool VerifyDeviceIdentification(bool updateForChangedModuleCount = false);

        /// <summary>
        /// Starts the failsafe timer on the module.
        /// </summary>
        /// <returns> 
        /// Return TRUE if the operation was successful. Otherwise FALSE.
        /// </returns>
        bool StartTimer();

        /// <summary>
        /// Confirms the address assignment(F-Address assignment using F-Service1A).
        /// </summary>
        /// <returns> 
        /// Return TRUE if the operation was successful. Otherwise FALSE.
        /// </returns>
        bool ConfirmAddressAssignment();

        /// <summary>
        /// Verifies the address assignment confirmation(online to offline comparison).
        /// When needed this service can publish PropertyChanged events for FailsafeOnlineState and ModuleAddressAssignmentState.
        /// </summary>
        /// <returns> 
        /// Return TRUE if the operation was successful. Otherwise FALSE.
        /// </returns>
        bool VerifyAddressAssignmentConfirmation();

        /// <summary>
        /// Cancels the F Address assignment using F-Service1A.
        /// </summary>
        /// <returns> 
        /// Return TRUE if the operation was successful. Otherwise FALSE.
        /// </returns>
        bool CancelFAddressAssignment();

        /// <summary>
        /// Sets the number of F-Modules in the M0-Dataset.
        /// </summary>
        /// <param name="numberOfFModules">The number of F modules.</param>
        void SetNewNumberOfFModules(byte numberOfFModules);
    }

    /// <summary>
    /// For internal use.
    /// </summary>
    internal interface IFailsafeNoDilModuleInternal : IFailsafeNoDilModule, IFailsafeNoDilDevice
    {
        /// <summary>
        /// The configuration object of the fail-safe submodule. It is separate from
        /// DeviceConfigObject on the base interface.
        /// </summary>
        IConfigBase FailsafeSubModule { get; }

        /// <summary>
        /// Typed as int, not bool. Compare it as a number rather than treating it as a true/false
        /// flag.
        /// </summary>
        int IsRunningFALOperations { get; }

        /// <summary>
        /// OnlineState is get-only on the public interface. Only code in this assembly can move a
        /// module between online states.
        /// </summary>
        void SetOnlineState(FailsafeNoDilOnlineState state);

        /// <summary>
        /// Replaces the whole result object behind OnlineOfflineAddressComparison. The result
        /// object's own properties are also settable, so callers holding the old instance will not
        /// see the new one.
        /// </summary>
        void SetOnlineOfflineAddressComparison(IFailsafeNoDilOnlineOfflineAddressCompareResult compareResult);

        /// <summary>
        /// Same rule as the address comparison: this swaps the object returned by
        /// OnlineOfflineFBaseIdComparison rather than editing it.
        /// </summary>
        void SetOnlineOfflineFBaseIdComparison(
            IFailsafeNoDilOnlineOfflineFBaseIdCompareResult compareResult);

        /// <summary>
        /// The only write path for AddressAssignmentState, which is get-only on the public
        /// interface.
        /// </summary>
        void SetAddressAssignmentState(F_AL.BL.Implementations.ModuleStatus moduleStatus);
    }
}
