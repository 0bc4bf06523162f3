using System;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// Marks a property adapter that stays enabled on a shared device, for the kinds of device items (and of
    /// their containers) given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class EnableSharedAttribute : Attribute
    {
        public DeviceItemTypes SupportedDeviceItemTypes { get; set; }

        public DeviceItemTypes SupportedContainerDeviceItemTypes { get; set; }
    }
}
