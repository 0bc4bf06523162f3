using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Implements <see cref="IDeviceSID" />
    /// </summary>
    internal class DeviceSID : DomainObjectSID, IDeviceSID
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSID" /> class
        /// </summary>
        public DeviceSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig)
        {
        }

        /// <summary>
        /// Returns all related L-address managers.
        /// </summary>
        public IEnumerable<ILAddressManagerSID> LAddressManagers
        {
            // Address managers are filtered only by wrapper type, not by device item type, so
            // every linked object that wraps to an address manager is returned.
            get { return GetLinkedObjects<ILAddressManagerSID>(ConfigDeviceData.AddressManagers); }
        }

        /// <summary>
        /// Returns all logical elements aggregated by the device.
        /// </summary>
        public IEnumerable<IDeviceItemSID> LogicalElements
        {
            // No device item type filter here; anything linked as a logical element that wraps to
            // a device item is yielded, including PLCs and headmodules.
            get { return GetLinkedObjects<IDeviceItemSID>(ConfigDeviceData.LogicalElements); }
        }

        /// <summary>
        /// Returns all PLCs aggregated by the device
        /// </summary>
        public IEnumerable<IControllerTargetSID> Plcs
        {
            // PLCs come from the same logical-elements relation as headmodules and interface
            // submodules; the device item type decides which one is kept.
            get { return GetLinkedObjects<IControllerTargetSID>(ConfigDeviceData.LogicalElements, DeviceItemTypes.Plc); }
        }

        /// <summary>
        /// Returns all headmodules aggregated by the device
        /// </summary>
        public IEnumerable<IHeadmoduleSID> Headmodules
        {
            get { return GetLinkedObjects<IHeadmoduleSID>(ConfigDeviceData.LogicalElements, DeviceItemTypes.Headmodule); }
        }

        /// <summary>
        /// Returns the headmodule of the device
        /// </summary>
        public IHeadmoduleSID Headmodule
        {
            // Delegates to the shared single-headmodule rule, so a device with several headmodules
            // behaves the same as a device item with several.
            get { return HeadmoduleSID.GetSingleHeadmodule(Headmodules); }
        }

        /// <summary>
        /// Returns all interface submodules of the device
        /// </summary>
        public IEnumerable<IInterfaceSubmoduleSID> InterfaceSubmodules
        {
            get { return GetLinkedObjects<IInterfaceSubmoduleSID>(ConfigDeviceData.LogicalElements, DeviceItemTypes.InterfaceSubmodule); }
        }

        /// <summary>
        /// Returns all mastersystems aggregated by the device
        /// </summary>
        public IEnumerable<IMastersystemSID> Mastersystems
        {
            get { return GetLinkedObjects<IMastersystemSID>(ConfigDeviceData.Mastersystems); }
        }

        /// <summary>
        /// Returns all modules aggregated by the device
        /// </summary>
        public IEnumerable<IModuleSID> Modules
        {
            // Modules are read through the device items relation, unlike racks, which come from
            // the elements relation.
            get { return GetLinkedObjects<IModuleSID>(ConfigDeviceData.DeviceItems, DeviceItemTypes.Module); }
        }

        /// <summary>
        /// Returns all racks aggregated by the device
        /// </summary>
        public IEnumerable<IRackSID> Racks
        {
            // Only elements whose device item type matches a rack and whose wrapper implements the
            // rack interface are returned.
            get { return GetLinkedObjects<IRackSID>(ConfigDeviceData.Elements, DeviceItemTypes.Rack); }
        }
    }
}
