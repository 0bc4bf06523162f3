using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Provides methods concerning the device typ.
    /// </summary>
    interface IDeviceInfoHelper
    {
        /// <summary>
        /// Determines whether this device data core object belongs to a RH device.
        /// </summary>
        /// <param name="workingContext">working context</param>
        /// <param name="deviceCoreObject">coreObject</param>
        /// <returns>
        ///   <c>true</c> if this device data core object belongs to a RH device
        ///   <c>false</c> if this device data core object belongs to a S7 device
        /// </returns>
        bool IsRHDevice(IWorkingContext workingContext, ICoreObject deviceCoreObject);
    }
}
