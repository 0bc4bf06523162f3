using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice
{
    /// <summary>
    /// Keeps the IO device side of an interface that can be switched between operating modes in step with
    /// its operating mode.
    /// </summary>
    public interface ISwitchableDeviceIoDeviceManager
    {
        void OnPnIoOperatingModeChanged(ICoreObject interfaceSubmodule, PnIoOperatingMode pnIoOperatingMode);
    }
}
