namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>
    /// No Dil base device
    /// </summary>
    public interface IFailsafeNoDilDeviceBase : System.IDisposable
    {
        /// <summary>
        /// Gets the device config object.
        /// </summary>
        /// <value>
        /// The device config object.
        /// </value>
        IConfigBase DeviceConfigObject { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        MultiLanguageString DeviceName { get; }
    }
}
