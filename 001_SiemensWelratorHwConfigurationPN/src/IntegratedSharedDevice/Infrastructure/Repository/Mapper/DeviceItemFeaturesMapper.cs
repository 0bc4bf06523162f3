/*
 * Reads and writes the EsObjectOnly feature of a device item. The first Apply turns the item's
 * features into a role for building domain objects. The second writes a role's flag back into the
 * item's DeviceItemFeatures attribute and leaves all other feature bits as they were.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

    internal sealed class DeviceItemFeaturesMapper
    {
        public IDeviceItemFeatureRole Apply(ICoreObject ioDevice)
        {
            if(null == ioDevice) throw new ArgumentNullException("ioDevice");
            return new DeviceItemFeatureRole(DeviceItemFeature.Get(ioDevice).EsObjectOnly);
        }

        public bool Apply(ICoreObject ioDevice, IDeviceItemFeatureRole role)
        {
            if(null == ioDevice) throw new ArgumentNullException("ioDevice");
            if(null == role) throw new ArgumentNullException("role");
            const string IdeviceItemData = "Siemens.Welrator.HwConfiguration.Model.IDeviceItemData";
            const string IdeviceItemDataDeviceItemFeatures = "DeviceItemFeatures";
            const long EsObjectOnlyFlag = 0x10000L;
            // This is a read, modify, write: the current value is fetched first so only bit 16
            // changes. For example, 0x3 with the flag set becomes 0x10003, and 0x10003 with the
            // flag cleared becomes 0x3.
            var deviceItemFeatures = AttributeUtilities.GetAttribute<long>(ioDevice, IdeviceItemData, IdeviceItemDataDeviceItemFeatures);
            if (role.IsESObjectOnly)
            {
                deviceItemFeatures |= EsObjectOnlyFlag;
            }
            else
            {
                deviceItemFeatures &= ~EsObjectOnlyFlag;
            }
            // Any access code other than Succeeded gives false, which makes the repository skip
            // the role's Update.
            return CoreAttributeAccess.SetAttribute(ioDevice, IdeviceItemDataDeviceItemFeatures, IdeviceItemData, deviceItemFeatures) == CoreAttributeAccess.AccessCode.Succeeded;
        }
    }
}
