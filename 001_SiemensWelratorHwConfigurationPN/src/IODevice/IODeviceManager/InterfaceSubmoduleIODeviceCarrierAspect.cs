/*
 * Takes a snapshot of an interface submodule's IO device connectors when constructed and answers
 * every query from that list only. Connectors added or removed later are not seen until a new
 * aspect is made. The count and both lookups all read the same stored list.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    /// <summary>
    /// The IO device connectors of an interface submodule, read when the aspect is made.
    /// </summary>
    internal class InterfaceSubmoduleIODeviceCarrierAspect : IInterfaceSubmoduleIODeviceCarrierAspect
    {
        public InterfaceSubmoduleIODeviceCarrierAspect(ICoreObject interfaceSubmodule)
        {
            IoDevices = NavigationUtilities.GetIODevices(interfaceSubmodule);
        }

        public IList<ICoreObject> IoDevices { get; }

        public int NumberOfIODevices => IoDevices.Count;

        public ICoreObject GetFirstAssignedIoConnectorOrDefault()
        {
            // A connector counts as assigned when its HeadModuleToMastersystem link resolves to an
            // object. When no connector qualifies, or the list is empty, the result is null.
            return IoDevices.FirstOrDefault(c => c.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem) != null);
        }

        public ICoreObject GetNotEsObjectOnlyIoConnector()
        {
            return IoDevices.GetNotEsObjectOnlyConnector();
        }
    }
}
