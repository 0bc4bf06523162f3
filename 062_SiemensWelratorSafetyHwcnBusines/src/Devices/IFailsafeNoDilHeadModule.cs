namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices
{
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// NoDil head module device
    /// </summary>
    public interface IFailsafeNoDilHeadModule : IFailsafeNoDilDevice
    {
        /// <summary>
        /// Occurs when [failal termination request].
        /// </summary>
        event EventHandler FALTerminationRequest;

        /// <summary>
        /// Occurs when [serial number invalid message].
        /// </summary>
        event EventHandler SerialNumberInvalidMessage;

        /// <summary>
        /// Gets the available modules behind HeadModule.
        /// </summary>
        /// <value>
        /// The d sl modules behind head module.
        /// </value>
        IList<IFailsafeNoDilModule> ModulesBehindHeadModule { get; }

        /// <summary>
        /// Gets the filter modules behind HeadModule, the filter depends on setting of CallerType
        /// </summary>
        /// <value>
        /// The d sl modules behind head module.
        /// </value>
        IList<IFailsafeNoDilModule> ModulesOfCallerTypeBehindHeadModule { get; }

        /// <summary>
        /// Gets the available modules, failsafe modules,  behind HeadModule, the filter depends on setting of CallerType
        /// </summary>
        /// <value>
        /// The d sl modules behind head module.
        /// </value>
        IList<IFailsafeNoDilModule> AssignableFailsafeModulesOfCallerTypeBehindHeadModule { get; }

        /// <summary>
        /// Gets the Serialnumber of the module.
        /// </summary>
        /// <value>
        /// The Serialnumber.
        /// </value>
        string ModuleSerialNumber { get; }

        /// <summary>
        /// Gets or sets the type of the caller to filter different  modules.
        /// </summary>
        /// <value>
        /// The type of the caller.
        /// </value>
        ModuleFamily CallerType { get; set; }

        /// <summary>
        /// Cancels all FAL Operations.
        /// </summary>
        void CancelFALOperations();

        /// <summary>
        /// Sets the online connection information.
        /// </summary>
        /// <param name="connectionType">Type of the connection.</param>
        /// <param name="info">The information.</param>
        void SetOnlineConnectionInfo(string connectionType, TargetConnectionInfo info);

        /// <summary>
        /// Sets the online connection cpu.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        void SetOnlineConnectionCpu(IConfigBase cpu);

        /// <summary>
        /// If Multimodule is used and FModules are most times a whole line it is allowed to select the whole line and don't have to select
        /// the following behind FModules.
        /// </summary>
        bool MultiModuleSelectionAllowed();
    }

    /// <summary>
    /// Internal representation, not for public usage.
    /// </summary>
    internal interface IFailsafeNoDilHeadModuleInternal : IFailsafeNoDilHeadModule, IFailsafeNoDilDevice
    {
        /// <summary>
        /// Read-only here. From outside the assembly a CPU can be handed in only through
        /// SetOnlineConnectionCpu.
        /// </summary>
        IConfigBase CurrentSelectedCpu { get; }

        /// <summary>
        /// Settable so an online proxy can be attached later. CreateOnlineProxy takes this head
        /// module, so the proxy and the head refer to each other.
        /// </summary>
        IOnlineServiceProxy OnlineService { get; set; }

        /// <summary>
        /// No setter. CreateFALProxy also takes the head module, so the head and its FAL proxy
        /// refer to each other.
        /// </summary>
        IFALProxy FALProxy { get; }

        /// <summary>
        /// A C# event can only be raised inside the type that declares it. This method lets other
        /// internal code fire FALTerminationRequest.
        /// </summary>
        void InvokeTerminationRequestedByFAL();

        /// <summary>
        /// Lets other internal code raise SerialNumberInvalidMessage, which it cannot invoke
        /// directly.
        /// </summary>
        void InvokeSerialNumberInvalidMessage();

        void UpdateOnlineConnectionState(bool isConnected);

        /// <summary>
        /// Takes a position number, not the SlotNumber or RackNumber of the device.
        /// </summary>
        bool ModuleIsRunningFALOperation(int positionNumber);

        /// <summary>
        /// The public ModuleSerialNumber has only a getter, so this is the one way to change it.
        /// </summary>
        void SetModuleSerialNumber(string moduleSerialNumber);
    }
}
