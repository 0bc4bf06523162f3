namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>The project-integrated shared device service: who has access to an item, and the IO device connectors a device item is assigned to.</summary>
    internal interface IPisdServiceInternal
    {
        ISharedAccessInfo GetSharedAccessInfo(ICoreObject deviceItem);

        IList<ICoreObject> GetAssignedConnectors(IConfigObject deviceItem);

        /// <summary>Whether the item belongs to an IO device that is integrated shared capable.</summary>
        bool BelongsToPisdCapableIoDevice(ICoreObject deviceItem);

        /// <summary>Whether the shared device may be assigned to all the controllers: it is integrated shared capable and each controller has a part of it.</summary>
        bool IsValidPisdConfiguration(ICoreObject sharedDevice, IEnumerable<ICoreObject> controllers);
    }
}
