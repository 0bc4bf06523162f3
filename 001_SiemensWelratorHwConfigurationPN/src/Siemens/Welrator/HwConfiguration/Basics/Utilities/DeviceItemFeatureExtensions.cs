using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>The device item feature checks of <see cref="DeviceItemFeature"/> in the form callers call them on the object.</summary>
    public static class DeviceItemFeatureExtensions
    {
        /// <summary>Whether the item is a real one, not one that exists only in the engineering system.</summary>
        public static bool NotESObjectOnly(this ICoreObject deviceItem) => !DeviceItemFeature.IsEsObjectOnly(deviceItem);
    }
}
