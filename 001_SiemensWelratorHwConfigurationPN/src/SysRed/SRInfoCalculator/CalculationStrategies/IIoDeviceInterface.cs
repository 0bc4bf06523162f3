/*
 * Bundles what a calculation strategy receives: the maximum switch-over time together with the
 * first attached controller and the IO connector.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    internal interface IIoDeviceInterface
    {
        int PnIoMaxSwitchOverTime { get; }

        IFirstAttachedController FirstAttachedController { get; }

        IIoDeviceConnector IoDeviceConnector { get; }
    }
}
