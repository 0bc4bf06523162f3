/*
 * Telemetry for IO devices. GetIODeviceLoggingData returns ten strings: project id, device id and
 * type, two reduction ratios, send clock, data length, update time mode, watchdog factor and
 * PROFINET value. These match CheckConsist's parameters in order, so the outputs can be passed
 * straight in.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Telemetry._Interfaces
{
    public interface IIODeviceEventSource
    {
        void CheckConsist(string ProjectId, string IoDeviceId, string IoDeviceType, string ControllerLocalReductionRatio, string DeviceLocalReductionRatio,
            string SendClockFactor, string DataLength, string UpdateTimeMode, string WatchDogFactor, string IoDeviceProfinet);
        void GetIODeviceLoggingData(IConfigBase ioDeviceco, out string projectId, out string ioDeviceId, out string ioDeviceType, out string controllerLocalReductionRatio,
            out string deviceLocalReductionRatio, out string sendClock, out string dataLength, out string updateTimeMode, out string watchDogFactor, out string ioDeviceProfinet);
        string GetProjectId(ICoreObject coreObject);
    }
}
