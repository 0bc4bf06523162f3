using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>The features of a device item, as its "DeviceItemFeatures" bits hold them.</summary>
    public sealed class DeviceItemFeature
    {
        private DeviceItemFeature(DeviceItemFeatures features)
        {
            Features = features;
        }

        public DeviceItemFeatures Features { get; }

        /// <summary>Whether the item exists only in the engineering system (e.g. an IO device connector no AR is built for).</summary>
        public bool EsObjectOnly => (Features & DeviceItemFeatures.EsObjectOnly) != 0;

        /// <summary>The features of the device item (none for no item).</summary>
        public static DeviceItemFeature Get(ICoreObject deviceItem)
        {
            IConfigObject configObject = deviceItem?.GetConfigObject();
            long features = configObject == null ? 0L : configObject.AttributeAccess.GetAnyAttribute("DeviceItemFeatures", new AttributeAccessCode(), 0L);
            return new DeviceItemFeature((DeviceItemFeatures)features);
        }

        public static bool IsEsObjectOnly(ICoreObject deviceItem) => Get(deviceItem).EsObjectOnly;

        public static bool IsEsObjectOnly(IConfigBase deviceItem) => Get(deviceItem?.CoreObject).EsObjectOnly;

        /// <summary>Whether the item is a CPU that can run in an R/H system (both its redundancy bits are set).</summary>
        public bool HardwareRedundantCapable => (Features & DeviceItemFeatures.IsRedundancyCPU) == DeviceItemFeatures.IsRedundancyCPU;

        public static bool IsHardwareRedundantCapable(ICoreObject deviceItem) => Get(deviceItem).HardwareRedundantCapable;

        /// <summary>Whether the item can run fail-safe.</summary>
        public static bool IsFailsafeCapable(IConfigBase deviceItem) => (Get(deviceItem?.CoreObject).Features & DeviceItemFeatures.IsFailsafeCapable) != 0;

        /// <summary>Whether the item has the integrated security functions.</summary>
        public static bool IsSecurityCapable(IConfigBase deviceItem) => (Get(deviceItem?.CoreObject).Features & DeviceItemFeatures.IsSecurityCapable) != 0;
    }
}
