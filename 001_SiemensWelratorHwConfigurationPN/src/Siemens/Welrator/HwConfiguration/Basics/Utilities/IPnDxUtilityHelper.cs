/*
 * Navigates direct data exchange between interface submodules: from an interface submodule to its
 * virtual devices (one sender, a list of receivers), from a virtual device to its virtual modules
 * and submodules, and from a virtual submodule back to its interface submodule and DDX partners.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface IPnDxUtilityHelper
    {
        ICoreObjectCollection GetPartnersVirtualSubmoduleDDX(ICoreObject virtualSubmoduleDDX);

        ICoreObjectCollection GetDirectDataExchangeObjects(ICoreObject providerInterfaceSubmodule);

        /// <summary>
        /// isSender picks whether the sender or the receiver role is tested.
        /// </summary>
        bool IsSenderOrReceiverInterfaceSubmodule(ICoreObject interfaceSubmodule, bool isSender);

        IList<ICoreObject> GetVirtualSubmodulesOfVirtualDevice(ICoreObject virtualDevice, bool withoutDDXSubmodule = false);

        ICoreObject GetVirtualSubmodule(ICoreObject virtualModule);

        IList<ICoreObject> GetVirtualModules(ICoreObject virtualDevice);

        IList<ICoreObject> GetVirtualDevices(ICoreObject interfaceSubmodule);

        ICoreObject GetVirtualDeviceSender(ICoreObject interfaceSubmodule);

        IList<ICoreObject> GetVirtualDeviceReceivers(ICoreObject interfaceSubmodule);

        ICoreObject GetPartnerVirtualSubmoduleDDx(ICoreObject receiverVirtualSubmodule);

        ICoreObject GetInterfaceSubmodule(ICoreObject virtualSubmodule);
    }
}
