/*
 * Read-only watchdog factor and update time of the device's IO connector, reachable from
 * IIoDeviceInterface.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    internal interface IIoDeviceConnector
    {
        long PnIoWatchdogFactor { get; }

        float UpdateTime { get; }
    }
}
