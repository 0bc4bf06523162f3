namespace Siemens.TechTrace.Device.Plc.S71500
{
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using Siemens.TechTrace.Device.Plc.Interfaces;
    using Siemens.TechTrace.Editor.Common;
    using System;

    /// <summary>
    /// Provides the debug device and information about the device.
    /// </summary>
    internal sealed class DebugDeviceProvider : IDebugServiceProvider, IDisposable
    {
        /// <summary>
        /// Gets the debug device.
        /// </summary>
        public IDebugDevice DebugDevice { get; private set; }

        /// <summary>
        /// Gets the device name.
        /// </summary>
        public string DeviceName { get; }

        /// <summary>
        /// Gets if the device is online or offline.
        /// </summary>
        public bool IsDeviceOnline => DebugDevice.ConnectionState == ConnectionState.Activated;

        /// <summary>
        /// Gets if the device supports the trace job.
        /// </summary>
        public bool IsJobTypeSupported => DebugDevice.CanJob(JobType.Trace);

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugDeviceProvider"/> class.
        /// </summary>
        /// <param name="debugDevice">debugDevice.</param>
        /// <param name="debugDeviceName">debugDeviceName.</param>
        public DebugDeviceProvider(IDebugDevice debugDevice, string debugDeviceName)
        {
            // The online and job-support checks read DebugDevice without a null check, so a null
            // device must be refused here.
            ExceptionHelper.ThrowIfNull(debugDevice, nameof(debugDevice));
            this.DebugDevice = debugDevice;
            this.DeviceName = debugDeviceName;
        }

        /// <inheritdoc />
        void IDisposable.Dispose()
        {
            // After Dispose DebugDevice is null, and IsDeviceOnline and IsJobTypeSupported then
            // throw; a second Dispose does nothing.
            if (this.DebugDevice != null)
            {
                this.DebugDevice.Dispose();
                this.DebugDevice = null;
            }
        }
    }
}
