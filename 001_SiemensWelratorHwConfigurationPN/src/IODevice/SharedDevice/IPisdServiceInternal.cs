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
    }
}
