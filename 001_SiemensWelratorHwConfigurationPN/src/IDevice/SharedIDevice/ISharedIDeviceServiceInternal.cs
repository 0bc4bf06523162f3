/*
 * Declares the connection-state queries and changes of a shared I-device. These cover assignment
 * of virtual submodules and the PDEV to a PLC scope, shareability of connectors and virtual
 * objects, and switching or selecting the PDEV.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    /// <summary>Connection state of the virtual slaves and the PDEV of a shared I-device.</summary>
    internal interface ISharedIDeviceServiceInternal
    {
        bool IsAssignedToPlc(ICoreObject virtualSubmodule, ICoreObject plcScope);

        IEnumerable<ICoreObject> GetSharedIDeviceCapableIoDeviceConnectors(ICoreObject interfaceSubmodule);

        bool IsSharedIDeviceCapable(ICoreObject interfaceSubmodule);

        bool IsShareableVirtualObject(ICoreObject coreObject);

        /// <summary>
        /// Counterpart of IsShareableVirtualObject for a remote virtual slave's module or
        /// submodule.
        /// </summary>
        bool IsShareableRemoteVirtualObject(ICoreObject virtualSlaveModuleOrSubmodule);

        bool IsRemoteVirtualSlaveConnected(ICoreObject remoteVirtualSlave);

        bool IsPDevAssignedToPlc(ICoreObject interfaceSubmodule, ICoreObject scope);

        bool IsPDevEnabled(ICoreObject interfaceSubmodule);

        bool IsPDevDisconnectedOrDisconnecting(ICoreObject interfaceSubmodule);

        bool IsPDEVSubModule(ICoreObject submodule);

        void SetPDev(ICoreObject interfaceSubmodule, bool value);

        void SelectPDevConnector(ICoreObject ioDeviceConnector);

        /// <summary>
        /// Unlike the other PDEV members, this takes a PDEV item rather than an interface
        /// submodule.
        /// </summary>
        ICoreObject GetExplicitPDevAssignedMastersystem(ICoreObject pDevItem);
    }
}
