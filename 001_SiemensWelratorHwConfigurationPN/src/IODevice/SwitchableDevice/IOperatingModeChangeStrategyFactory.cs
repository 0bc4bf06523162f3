/*
 * Picks the strategy for a PnIoOperatingMode value and binds it to a wrapped interface submodule,
 * whose connector create and delete calls are declared in IInterfaceSubmoduleWrapper. The caller
 * then runs HandleChange on the returned strategy.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice.PnIoInneringSwitchMode;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice.PnIoOutMode;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice.PnIoOutMode.DefaultIoConnectorFilter;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice
{
    internal interface IOperatingModeChangeStrategyFactory
    {
        IOperatingModeChangeStrategy Create(PnIoOperatingMode pnIoOperatingMode, IInterfaceSubmoduleWrapper interfaceSubmodule);
    }
}
