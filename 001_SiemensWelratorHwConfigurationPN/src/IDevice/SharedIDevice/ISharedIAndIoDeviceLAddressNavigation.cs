namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Finds the logical-address managers of items of a device that is shared as I-device and IO
    /// device, with or without a scope, and whether an item needs this shared navigation.
    /// </summary>
    internal interface ISharedIAndIoDeviceLAddressNavigation
    {
        ICoreObject FindNoScopeAddressManager(ICoreObject startItem, bool pDevNavigation);

        ICoreObject FindOwnAddressManager(ICoreObject startItem, ICoreObject scope, bool pDevNavigation);

        IEnumerable<ICoreObject> FindOwnAddressManagers(ICoreObject startItem, ICoreObject scope, bool pDevNavigation);

        bool IsCommonItem(ICoreObject startItem, bool pDevNavigation);

        bool RequiresSharedNavigation(ICoreObject item, bool pDevNavigation);
    }
}
