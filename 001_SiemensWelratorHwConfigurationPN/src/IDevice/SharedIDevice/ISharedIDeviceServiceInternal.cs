namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Dto;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

    /// <summary>Connection state of the virtual slaves and the PDEV of a shared I-device.</summary>
    internal interface ISharedIDeviceServiceInternal
    {
        bool IsAssignedToPlc(ICoreObject virtualSubmodule, ICoreObject plcScope);

        IEnumerable<ICoreObject> GetSharedIDeviceCapableIoDeviceConnectors(ICoreObject interfaceSubmodule);

        bool IsSharedIDeviceCapable(ICoreObject interfaceSubmodule);

        bool IsShareableVirtualObject(ICoreObject coreObject);

        bool IsShareableRemoteVirtualObject(ICoreObject virtualSlaveModuleOrSubmodule);

        bool IsRemoteVirtualSlaveConnected(ICoreObject remoteVirtualSlave);

        bool IsPDevAssignedToPlc(ICoreObject interfaceSubmodule, ICoreObject scope);

        bool IsPDevEnabled(ICoreObject interfaceSubmodule);

        bool IsPDevDisconnectedOrDisconnecting(ICoreObject interfaceSubmodule);

        bool IsPDEVSubModule(ICoreObject submodule);

        void SetPDev(ICoreObject interfaceSubmodule, bool value);

        void SelectPDevConnector(ICoreObject ioDeviceConnector);

        ICoreObject GetExplicitPDevAssignedMastersystem(ICoreObject pDevItem);
    }
}
