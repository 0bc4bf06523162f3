/*
 * Gives the debug device, the device name, the online state and whether the job type is supported.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.TechTrace.Device.Plc.S71500
{
    internal interface IDebugServiceProvider
    {
        IDebugDevice DebugDevice { get; }

        string DeviceName { get; }

        bool IsDeviceOnline { get; }

        bool IsJobTypeSupported { get; }
    }
}
