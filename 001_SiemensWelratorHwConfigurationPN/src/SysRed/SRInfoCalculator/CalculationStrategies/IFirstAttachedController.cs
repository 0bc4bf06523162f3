/*
 * Read-only timing values of the first attached controller, which a calculation strategy reaches
 * through IIoDeviceInterface.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    internal interface IFirstAttachedController
    {
        int PnIoCPULoss { get; }

        int PnIoCPUSU { get; }

        int PnIoMaxRoundtripDelay { get; }

        int PnIoCPUResponseDelay { get; }
    }
}
