/*
 * Checks through DeviceItemType whether a device item is an interface submodule. A null item
 * throws rather than giving false. The method is virtual, and InterfaceSubmoduleHelper derives
 * from this class.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ForcedRedundancyConversion
{
    internal class DeviceItemHelper : IDeviceItemHelper
    {
        public virtual bool IsInterfaceSubmodule(ICoreObject deviceItem)
        {
            if (deviceItem == null)
            {
                throw new ArgumentNullException(nameof(deviceItem));
            }

            return DeviceItemType.IsInterfaceSubmodule(deviceItem);
        }
    }
}
